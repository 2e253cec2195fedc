/*
 * Marks additional payment data; CardPaymentItemAdditionalData implements it with a card number.
 */
namespace Brarovo.Front.Api.Data.Payments
{
    public interface IPaymentItemAdditionalData
    {
    }
}
