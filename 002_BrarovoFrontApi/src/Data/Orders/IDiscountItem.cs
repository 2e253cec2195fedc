namespace Brarovo.Front.Api.Data.Orders
{
    /// <summary>
    /// Скидка в заказе.
    /// </summary>
    public interface IDiscountItem
    {
        IDiscountType DiscountType { get; }
    }
}
