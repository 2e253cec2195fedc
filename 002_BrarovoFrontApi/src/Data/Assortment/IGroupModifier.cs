/*
 * Group modifier exposing a product group and a read-only list of child modifiers.
 */
using System.Collections.Generic;

namespace Brarovo.Front.Api.Data.Assortment
{
    /// <summary>
    /// Групповой модификатор.
    /// </summary>
    public interface IGroupModifier
    {
        IProductGroup ProductGroup { get; }
        IReadOnlyList<IChildModifier> Items { get; }
    }
}
