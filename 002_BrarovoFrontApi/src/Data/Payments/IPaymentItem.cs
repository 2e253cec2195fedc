namespace Brarovo.Front.Api.Data.Payments
{
    /// <summary>
    /// Оплата в заказе.
    /// </summary>
    public interface IPaymentItem
    {
        IPaymentType Type { get; }
        decimal Sum { get; }
        bool IsProcessedExternally { get; }
    }
}
