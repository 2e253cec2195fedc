/*
 * Pairs a parent order with its child orders in get-only properties that the constructor sets once
 * and that reject null for either argument.
 */
using System;
using System.Collections.Generic;
using Brarovo.Front.Api.Attributes.JetBrains;
using Brarovo.Front.Api.Data.Orders;

namespace Brarovo.Front.Api.OperationContexts
{
    [Serializable]
    internal sealed class ChildOrdersCreatedContext : IChildOrdersCreatedContext
    {
        internal ChildOrdersCreatedContext([NotNull] IOrder parentOrder, [NotNull] IReadOnlyList<IOrder> childOrders)
        {
            if (parentOrder == null)
            {
                throw new ArgumentNullException(nameof(parentOrder));
            }
            if (childOrders == null)
            {
                throw new ArgumentNullException(nameof(childOrders));
            }
            ParentOrder = parentOrder;
            // The list reference is kept as given, so an empty list is accepted and later changes
            // to the underlying list show through.
            ChildOrders = childOrders;
        }

        public IOrder ParentOrder { get; }
        public IReadOnlyList<IOrder> ChildOrders { get; }
    }
}
