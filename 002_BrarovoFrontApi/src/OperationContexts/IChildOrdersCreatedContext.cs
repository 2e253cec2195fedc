/*
 * Read-only view exposing a parent order and the child orders paired with it.
 */
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Orders;

namespace Brarovo.Front.Api.OperationContexts
{
    public interface IChildOrdersCreatedContext
    {
        IOrder ParentOrder { get; }
        IReadOnlyList<IOrder> ChildOrders { get; }
    }
}
