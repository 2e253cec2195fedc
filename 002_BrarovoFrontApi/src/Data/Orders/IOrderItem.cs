using System;

namespace Brarovo.Front.Api.Data.Orders
{
    /// <summary>
    /// Позиция заказа.
    /// </summary>
    public interface IOrderItem
    {
        Guid Id { get; }
        bool Deleted { get; }
    }
}
