/*
 * Sort direction for completion: NONE is zero and the default, then ASC and DESC.
 */
namespace Brarovo.Framework.UI.Common
{
public enum CompletionSortOrder {
        NONE,
        ASC,
        DESC
    }
}
