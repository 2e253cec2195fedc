/*
 * Delegate taking a WinForms UserControl and a closingTab boolean, returning nothing.
 */
using System;
using System.Windows.Forms;

namespace Brarovo.Framework.UI.Common {
    public delegate void FocusTabHandler(UserControl control, Boolean closingTab);
}
