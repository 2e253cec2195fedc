/*
 * Delegate that takes a WinForms UserControl and returns a boolean.
 */
using System.Windows.Forms;

namespace Brarovo.Framework.UI.Common {
    public delegate bool CloseTabHandler(UserControl control);
}
