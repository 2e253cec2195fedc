namespace Brarovo.Front.Api.Data.Assortment
{
    /// <summary>
    /// Модификатор группы.
    /// </summary>
    public interface IChildModifier
    {
        IProduct Product { get; }
    }
}
