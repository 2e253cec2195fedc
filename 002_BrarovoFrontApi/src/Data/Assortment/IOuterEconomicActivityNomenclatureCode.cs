namespace Brarovo.Front.Api.Data.Assortment
{
    /// <summary>
    /// Код ТН ВЭД продукта.
    /// </summary>
    public interface IOuterEconomicActivityNomenclatureCode
    {
        bool IsMarked { get; }
    }
}
