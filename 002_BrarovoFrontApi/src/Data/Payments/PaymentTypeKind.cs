/*
 * Lists three payment type kinds: Cash, Card and External.
 */
namespace Brarovo.Front.Api.Data.Payments
{
    public enum PaymentTypeKind
    {
        Cash,
        Card,
        External
    }
}
