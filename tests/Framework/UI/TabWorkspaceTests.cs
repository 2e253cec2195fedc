/*
 * Tests BaseTabManager, which opens BaseTabPage instances as tabs of an XtraTabControl on the main
 * form. The Page subclass has switches for whether it may close and whether loading succeeds, and
 * counts its LostFocus calls. The Manager subclass lets each test set how many permission checks
 * pass. Tests open pages through the manager, act on tab headers with simulated mouse clicks and
 * key presses, and read captions, ids and the selection back.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Brarovo.Framework.UI.Common;
using DevExpress.XtraTab;
using Xunit;

namespace Brarovo.Tests.Framework.UI
{
    [Collection("WinForms")]
    public class TabWorkspaceTests
    {
        private sealed class Page : BaseTabPage
        {
            /// <summary>
            /// Read by Closed: false vetoes closing the tab.
            /// </summary>
            public bool MayClose = true;
            /// <summary>
            /// Read by LoadData: false makes loading fail.
            /// </summary>
            public bool Loads = true;
            public int LostFocusCount;

            public Page(string name) : base(name)
            {
            }

            public override UserControl CreateControl() => new UserControl();
            /// <summary>
            /// The id is the page's base name, so a second page with an open name selects the
            /// existing tab.
            /// </summary>
            public override string GetTabPageId() => TabBaseName;
            public override bool Closed(UserControl control) => MayClose;
            public override bool LoadData(UserControl control) => Loads;
            public override void LostFocus(UserControl control) => LostFocusCount++;
        }

        private sealed class Manager : BaseTabManager
        {
            /// <summary>How many permission checks pass.</summary>
            public int Allowed = int.MaxValue;

            public Manager(XtraTabControl tabControl) : base(tabControl)
            {
            }

            /// <summary>
            /// Each check uses one allowance: with Allowed = 1 the first check passes and the next
            /// fails.
            /// </summary>
            protected override bool CheckPermissionForPage(string pageId) => Allowed-- > 0;
        }

        private readonly XtraTabControl tabs = new XtraTabControl { Dock = DockStyle.Fill };
        private readonly Manager manager;

        public TabWorkspaceTests()
        {
            // The main form is shown with the tab control before the manager is created on it.
            MainFormInstance.MainForm = new Form { ClientSize = new Size(600, 300) };
            MainFormInstance.MainForm.Controls.Add(tabs);
            MainFormInstance.MainForm.Show();
            manager = new Manager(tabs);
        }

        /// <summary>
        /// Tab captions in header order.
        /// </summary>
        private string[] Captions() => tabs.TabPages.Cast<TabPage>().Select(p => p.Text).ToArray();

        [Fact]
        public void PageOpensInFrontAndAnOpenIdIsSelectedAgain()
        {
            var orders = new Page("Orders");
            manager.AddOrSelectPage(orders);
            XtraTabPage shown = null;
            // Attached after Orders opened, so it captures the selection of Menu.
            tabs.SelectedPageChanged += (s, e) => shown = e.Page;
            manager.AddOrSelectPage(new Page("Menu"));
            Assert.Same(tabs.SelectedTabPage, shown);
            Assert.Equal("Menu", shown.Text);
            // Only the selected page's control is visible.
            Assert.True(manager.GetControlById("Menu").Visible && !manager.GetControlById("Orders").Visible);
            // The same id is already open, so this only selects the Orders tab again.
            manager.AddOrSelectPage(orders);

            // New pages go in front, so Menu precedes Orders even though Orders opened first.
            Assert.Equal(new[] { "Menu", "Orders" }, Captions());
            Assert.Equal("Orders", manager.GetCurrentTabId());
            // ChangeId re-keys the tab, which is then addressed by the new id.
            manager.ChangeId("Orders", "Orders-2");
            manager.SetTabCaption("Orders-2", "Заказы");
            Assert.Equal("Заказы", manager.GetTabCaption("Orders-2"));
            // Sorting descending gives a fixed order for comparing the ids.
            Assert.Equal(new[] { "Orders-2", "Menu" }, manager.AllTabIds.OrderByDescending(i => i).ToArray());
            int lostFocus = orders.LostFocusCount;
            // Switching away from Orders calls its LostFocus exactly once.
            manager.SelectPageById("Menu");
            Assert.Equal(lostFocus + 1, orders.LostFocusCount);
        }

        [Fact]
        public void RefusedPermissionShowsTheErrorInstead()
        {
            // No check passes, so the page is refused and an error box is shown.
            manager.Allowed = 0;
            var message = Ui.CloseMessageBox(() => manager.AddOrSelectPage(new Page("Secret")));
            // One check passes and the next fails, and the page also reports failed loading; an
            // error box is expected here as well, and no tab remains.
            manager.Allowed = 1;
            var afterCreation = Ui.CloseMessageBox(() => manager.AddOrSelectPage(new Page("Secret") { Loads = false }));

            Assert.Equal("Ошибка: OK", message);
            Assert.Equal("Ошибка: OK", afterCreation);
            Assert.Empty(Captions());
        }

        [Fact]
        public void TabsCloseByMiddleClickCtrlF4AndCloseButtonWhenTheirHandlerAgrees()
        {
            // Kept refuses to close, so every close below leaves it and only A, B and C go.
            var kept = new Page("Kept") { MayClose = false };
            manager.AddOrSelectPage(kept);
            manager.AddOrSelectPage(new Page("A"));
            manager.AddOrSelectPage(new Page("B"));
            manager.AddOrSelectPage(new Page("C"));

            // A middle click on A's header closes it.
            Ui.Click(tabs, MouseButtons.Middle, Center(tabs.GetTabRect(Captions().ToList().IndexOf("A"))));
            manager.SelectTabById("B");
            // Ctrl+F4 pressed on B's content control closes B.
            Ui.Press(manager.GetControlById("B"), Keys.Control | Keys.F4);
            var close = tabs.GetTabRect(Captions().ToList().IndexOf("C"));
            // A left click 10 pixels inside the right edge of C's header hits its close button.
            Ui.Click(tabs, MouseButtons.Left, new Point(close.Right - 10, close.Top + close.Height / 2));
            // DeleteTab is expected to respect the same veto, leaving Kept open.
            manager.DeleteTab("Kept");

            Assert.Equal(new[] { "Kept" }, Captions());
        }

        [Fact]
        public void HeaderMenuClosesAllButTheCurrentTab()
        {
            manager.AddOrSelectPage(new Page("A"));
            manager.AddOrSelectPage(new Page("B"));
            manager.AddOrSelectPage(new Page("C"));
            manager.SelectTabById("B");

            // A right click on a header opens the context menu, which the manager adds to its
            // static AttachedMenus list; the newest is last.
            Ui.Click(tabs, MouseButtons.Right, Center(tabs.GetTabRect(0)));
            var menu = BaseTabManager.AttachedMenus.Last();
            var texts = menu.Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray();
            Assert.Equal(new[] { "Закрыть все", "Закрыть все, кроме текущей" }, texts.Take(2));
            // Entries from index 3 on name the open tabs; they are sorted because their order
            // isn't asserted.
            Assert.Equal(new[] { "A", "B", "C" }, texts.Skip(3).OrderBy(t => t));
            // Items[1] closes all tabs but the current one, B.
            menu.Items[1].PerformClick();

            Assert.Equal(new[] { "B" }, Captions());
            manager.DeleteAllTabs();
            // After all tabs are deleted, the private prevSelectedPage map must be empty; it is
            // read by reflection.
            Assert.Empty(((System.Collections.Generic.Dictionary<XtraTabPage, XtraTabPage>)typeof(BaseTabManager).GetField("prevSelectedPage", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(manager)).Keys);
        }

        /// <summary>
        /// Point 10 pixels left of the rectangle's middle, at mid-height.
        /// </summary>
        private static Point Center(Rectangle r) => new Point(r.X + r.Width / 2 - 10, r.Y + r.Height / 2);
    }
}
