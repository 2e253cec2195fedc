/*
 * Delegate receiving a sender and an integer row index.
 */
namespace Brarovo.Framework.UI.Common
{
    public delegate void RowDoubleClicked(object sender, int rowIndex);
}
