/*
 * Delegate receiving an old and a new value, both typed as object.
 */
namespace Brarovo.Framework.UI.Common {
    public delegate void ValueChanged(object oldValue, object newValue);
}
