/*
 * Describes a discount type by id and name, with deleted, active and flexible-sum flags.
 */
using System;

namespace Brarovo.Front.Api.Data.Orders
{
    /// <summary>
    /// Тип скидки.
    /// </summary>
    public interface IDiscountType
    {
        Guid Id { get; }
        string Name { get; }
        bool Deleted { get; }
        bool IsActive { get; }
        bool DiscountByFlexibleSum { get; }
    }
}
