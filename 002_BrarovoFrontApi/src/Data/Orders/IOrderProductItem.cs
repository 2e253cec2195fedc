/*
 * Extends IOrderItem for a single product line with amount, price, result sum and the modifiers
 * assigned to that line.
 */
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Assortment;

namespace Brarovo.Front.Api.Data.Orders
{
    /// <summary>
    /// Блюдо в заказе.
    /// </summary>
    public interface IOrderProductItem : IOrderItem
    {
        IProduct Product { get; }
        decimal Amount { get; }
        decimal Price { get; }
        decimal ResultSum { get; }
        IReadOnlyList<IOrderModifierItem> AssignedModifiers { get; }
    }
}
