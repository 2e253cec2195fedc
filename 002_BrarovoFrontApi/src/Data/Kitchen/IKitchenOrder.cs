/*
 * Describes a kitchen order by its base order Guid, a number and its cooking items.
 */
using System;
using System.Collections.Generic;

namespace Brarovo.Front.Api.Data.Kitchen
{
    /// <summary>
    /// Кухонный заказ.
    /// </summary>
    public interface IKitchenOrder
    {
        Guid BaseOrderId { get; }
        int Number { get; }
        IReadOnlyList<IKitchenOrderCookingItem> Items { get; }
    }
}
