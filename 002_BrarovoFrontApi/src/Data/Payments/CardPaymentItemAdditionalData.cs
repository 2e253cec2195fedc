namespace Brarovo.Front.Api.Data.Payments
{
    /// <summary>
    /// Дополнительные данные карточной оплаты.
    /// </summary>
    public class CardPaymentItemAdditionalData : IPaymentItemAdditionalData
    {
        public string CardNumber { get; set; }
    }
}
