/*
 * Declares DoubleListChanged, a delegate with no parameters and no return value.
 */
namespace Brarovo.Framework.UI.Common {
    public delegate void DoubleListChanged();
}
