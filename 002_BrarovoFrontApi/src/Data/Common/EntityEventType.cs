/*
 * Lists three entity change kinds: Created, Updated and Removed.
 */
namespace Brarovo.Front.Api.Data.Common
{
    public enum EntityEventType
    {
        Created,
        Updated,
        Removed
    }
}
