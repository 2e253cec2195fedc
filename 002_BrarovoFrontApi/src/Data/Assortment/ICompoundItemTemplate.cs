namespace Brarovo.Front.Api.Data.Assortment
{
    /// <summary>
    /// Шаблон составного блюда.
    /// </summary>
    public interface ICompoundItemTemplate
    {
        IProductScale Scale { get; }
    }
}
