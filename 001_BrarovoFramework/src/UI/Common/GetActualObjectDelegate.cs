/*
 * Delegate that takes one object and returns an object in its place.
 */
namespace Brarovo.Framework.UI.Common {
    public delegate object GetActualObjectDelegate(object oldObject);
}
