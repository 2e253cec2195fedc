namespace Brarovo.Front.Api.Data.Assortment
{
    /// <summary>
    /// Одиночный модификатор.
    /// </summary>
    public interface ISimpleModifier
    {
        IProduct Product { get; }
    }
}
