/*
 * Describes an order by id, number, status, type, items, payments, discounts, customer ids, full
 * and result sums and an optional bill time. Because it derives from IOrderStub, an order can be
 * passed straight to edit session calls.
 */
using System;
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Editors.Stubs;

namespace Brarovo.Front.Api.Data.Orders
{
    /// <summary>
    /// Заказ.
    /// </summary>
    public interface IOrder : IOrderStub
    {
        Guid Id { get; }
        int Number { get; }
        OrderStatus Status { get; }
        IOrderType OrderType { get; }
        IReadOnlyList<IOrderItem> Items { get; }
        IReadOnlyList<IPaymentItem> Payments { get; }
        IReadOnlyList<IDiscountItem> Discounts { get; }
        IReadOnlyList<Guid> CustomerIds { get; }
        decimal FullSum { get; }
        decimal ResultSum { get; }
        DateTime? BillTime { get; }
    }
}
