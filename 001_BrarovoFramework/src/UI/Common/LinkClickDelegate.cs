/*
 * Declares LinkClickDelegate, a delegate without parameters or a return value.
 */
namespace Brarovo.Framework.UI.Common
{
    public delegate void LinkClickDelegate();
}
