/*
 * Event-style delegate that also passes a ToolStripItemCollection alongside the sender and
 * EventArgs.
 */
using System;
using System.Windows.Forms;

namespace Brarovo.Framework.UI.Common {
    public delegate void ContexMenuShowedDelegate(object sender, EventArgs e, ToolStripItemCollection toolStrip);
}
