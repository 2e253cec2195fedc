namespace Brarovo.Front.Api.Data.Assortment
{
    /// <summary>
    /// Параметры модификатора в шаблоне.
    /// </summary>
    public interface ITemplatedModifierParams
    {
        IProduct Product { get; }
        IProductGroup ProductGroup { get; }
        int DefaultAmount { get; }
    }
}
