/*
 * Lists search types; Prefix is the only value declared here.
 */
namespace Brarovo.Front.Api.Data.Search
{
    public enum SearchType
    {
        Prefix
    }
}
