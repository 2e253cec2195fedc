/*
 * Declares Callback, a delegate that takes no arguments and returns nothing.
 */
namespace Brarovo.Framework.UI.Common {
    public delegate void Callback();
}
