namespace Brarovo.Framework.Common.Search
{
    /// <summary>
    /// Adapter for untyped usage
    /// </summary>
    public interface ISearchMatches
    {
        /// <summary>
        /// Non-typed access to the search match
        /// </summary>
        object ObjectUntyped { get; }
    }
}
