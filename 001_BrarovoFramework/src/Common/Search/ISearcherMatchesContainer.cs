namespace Brarovo.Framework.Common.Search
{
    /// <summary>
    /// Совпадения по полнотекстовому поиску.
    /// </summary>
    public interface ISearcherMatchesContainer
    {
        /// <summary>
        /// Объект поиска (нетипизирванное представление).
        /// </summary>
        object ObjectUntyped { get; }
    }
}
