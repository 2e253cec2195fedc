/*
 * Describes one component of a compound item: its id, product, price and the modifiers attached to
 * that component alone.
 */
using System;
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Assortment;

namespace Brarovo.Front.Api.Data.Orders
{
    /// <summary>
    /// Компонент составного блюда.
    /// </summary>
    public interface IOrderCompoundItemComponent
    {
        Guid Id { get; }
        IProduct Product { get; }
        decimal Price { get; }
        IReadOnlyList<IOrderModifierItem> Modifiers { get; }
    }
}
