/*
 * Extends IOrder with a delivery id, external number, delivery status, client and expected
 * delivery time, each exposed only through a getter.
 */
using System;
using Brarovo.Front.Api.Data.Brd;

namespace Brarovo.Front.Api.Data.Orders
{
    /// <summary>
    /// Заказ доставки.
    /// </summary>
    public interface IDeliveryOrder : IOrder
    {
        Guid DeliveryId { get; }
        string ExternalNumber { get; }
        DeliveryStatus DeliveryStatus { get; }
        IClient Client { get; }
        DateTime ExpectedDeliverTime { get; }
    }
}
