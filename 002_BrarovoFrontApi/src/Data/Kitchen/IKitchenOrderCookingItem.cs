/*
 * Describes a kitchen order item by its base order item Guid and processing status.
 */
using System;

namespace Brarovo.Front.Api.Data.Kitchen
{
    /// <summary>
    /// Позиция кухонного заказа.
    /// </summary>
    public interface IKitchenOrderCookingItem
    {
        Guid BaseOrderItemId { get; }
        KitchenOrderItemProcessingStatus ProcessingStatus { get; }
    }
}
