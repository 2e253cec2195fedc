/*
 * Describes an order type by id, name, active flag and service type.
 */
using System;

namespace Brarovo.Front.Api.Data.Orders
{
    /// <summary>
    /// Тип заказа.
    /// </summary>
    public interface IOrderType
    {
        Guid Id { get; }
        string Name { get; }
        bool IsActive { get; }
        OrderServiceTypes OrderServiceType { get; }
    }
}
