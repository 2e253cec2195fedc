/*
 * Read-only view of a product: id, number, name and decimal price, plus its compound template,
 * cooking place type and nomenclature code.
 */
using System;

namespace Brarovo.Front.Api.Data.Assortment
{
    /// <summary>
    /// Продукт.
    /// </summary>
    public interface IProduct
    {
        Guid Id { get; }
        string Number { get; }
        string Name { get; }
        decimal Price { get; }
        ICompoundItemTemplate Template { get; }
        ICookingPlaceType CookingPlaceType { get; }
        IOuterEconomicActivityNomenclatureCode OuterEconomicActivityNomenclatureCode { get; }
    }
}
