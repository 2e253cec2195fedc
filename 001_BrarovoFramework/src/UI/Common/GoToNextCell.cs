/*
 * Delegate receiving a sender and GoToNextCellArgs, returning nothing.
 */
namespace Brarovo.Framework.UI.Common
{
    public delegate void GoToNextCell(object sender, GoToNextCellArgs arg);
}
