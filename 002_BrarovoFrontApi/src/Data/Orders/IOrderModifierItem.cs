/*
 * Describes a modifier line by its product, amount, price and result sum.
 */
using Brarovo.Front.Api.Data.Assortment;

namespace Brarovo.Front.Api.Data.Orders
{
    /// <summary>
    /// Модификатор позиции заказа.
    /// </summary>
    public interface IOrderModifierItem
    {
        IProduct Product { get; }
        decimal Amount { get; }
        decimal Price { get; }
        decimal ResultSum { get; }
    }
}
