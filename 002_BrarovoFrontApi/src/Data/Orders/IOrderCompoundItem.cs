/*
 * Extends IOrderItem for compound dishes with an amount, primary and secondary components, and
 * modifiers common to the whole item.
 */
using System.Collections.Generic;

namespace Brarovo.Front.Api.Data.Orders
{
    /// <summary>
    /// Составное блюдо в заказе.
    /// </summary>
    public interface IOrderCompoundItem : IOrderItem
    {
        decimal Amount { get; }
        IOrderCompoundItemComponent PrimaryComponent { get; }
        IOrderCompoundItemComponent SecondaryComponent { get; }
        IReadOnlyList<IOrderModifierItem> CommonModifiers { get; }
    }
}
