/*
 * Contract for objects that raise a standard Changed event of type EventHandler.
 */
using System;

namespace Brarovo.Framework.UI.Common {
    public interface IChangeable {
        event EventHandler Changed;
    }
}
