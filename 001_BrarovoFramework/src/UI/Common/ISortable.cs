/*
 * Sorting contract: CanSort reports availability, SortData performs the sort.
 */
namespace Brarovo.Framework.UI.Common
{
    public interface ISortable {
        bool CanSort();

        void SortData();
    }
}
