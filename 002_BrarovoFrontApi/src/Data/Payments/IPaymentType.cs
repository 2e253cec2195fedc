/*
 * Describes a payment type by id, name and kind: cash, card or external.
 */
using System;

namespace Brarovo.Front.Api.Data.Payments
{
    /// <summary>
    /// Тип оплаты.
    /// </summary>
    public interface IPaymentType
    {
        Guid Id { get; }
        string Name { get; }
        PaymentTypeKind Kind { get; }
    }
}
