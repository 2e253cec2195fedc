// Stand-in for DevExpress (not available here): the tab control of 001/UI over the WinForms TabControl.
// Its headers are drawn with a close button; a right click on the headers is the header's drop-down
// button.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTab.ViewInfo;

namespace DevExpress.XtraTab
{
    public class XtraTabPage : TabPage
    {
        public DefaultBoolean ShowCloseButton { get; set; }

        public bool PageVisible
        {
            get => Visible;
            // TabPage.Visible does not remove a header from a WinForms TabControl, so a page
            // hidden here keeps its header; DevExpress hides the header too.
            set => Visible = value;
        }
    }

    public class TabPageChangedEventArgs : EventArgs
    {
        public TabPageChangedEventArgs(XtraTabPage prevPage, XtraTabPage page)
        {
            PrevPage = prevPage;
            Page = page;
        }

        public XtraTabPage PrevPage { get; }
        public XtraTabPage Page { get; }
    }

    public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);

    public class XtraTabControl : TabControl
    {
        private const int CloseSize = 12;
        private XtraTabPage selected;

        public XtraTabControl()
        {
            DrawMode = TabDrawMode.OwnerDrawFixed;
            Padding = new Point(CloseSize + 6, 3);
        }

        public event EventHandler CloseButtonClick;
        public event TabPageChangedEventHandler SelectedPageChanged;
        public event CustomHeaderButtonEventHandler CustomHeaderButtonClick;

        public XtraTabPage SelectedTabPage
        {
            get => (XtraTabPage)SelectedTab;
            set
            {
                // Mono keeps the selected index when a page is inserted before the shown one, so the
                // page at that index is taken as selected while the shown page stays: go back to it first.
                if (value == SelectedTab && value != selected)
                {
                    SelectedIndex = TabPages.IndexOf(selected);
                }
                SelectedTab = value;
            }
        }

        public int SelectedTabPageIndex
        {
            get => SelectedIndex;
            set => SelectedIndex = value;
        }

        /// <summary>The page the header strip starts at; every header fits here.</summary>
        public int FirstVisiblePageIndex { get; set; }

        public void BeginUpdate() => SuspendLayout();

        public void EndUpdate() => ResumeLayout();

        public XtraTabHitInfo CalcHitInfo(Point point)
        {
            for (int i = 0; i < TabCount; i++)
            {
                if (GetTabRect(i).Contains(point))
                {
                    return new XtraTabHitInfo(XtraTabHitTest.PageHeader, (XtraTabPage)TabPages[i]);
                }
            }
            return new XtraTabHitInfo(XtraTabHitTest.None, null);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            var previous = selected;
            selected = SelectedTabPage;
            SelectedPageChanged?.Invoke(this, new TabPageChangedEventArgs(previous, selected));
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            var page = (XtraTabPage)TabPages[e.Index];
            var bounds = e.Bounds;
            TextRenderer.DrawText(e.Graphics, page.Text, Font, new Rectangle(bounds.X + 2, bounds.Y, bounds.Width - CloseSize - 4, bounds.Height),
                ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
            // Only True shows the close button here; in DevExpress, Default defers to the
            // control's own close-button setting.
            if (page.ShowCloseButton == DefaultBoolean.True)
            {
                var close = CloseButtonBounds(bounds);
                e.Graphics.DrawLine(SystemPens.ControlText, close.Left + 2, close.Top + 2, close.Right - 2, close.Bottom - 2);
                e.Graphics.DrawLine(SystemPens.ControlText, close.Right - 2, close.Top + 2, close.Left + 2, close.Bottom - 2);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            var hit = CalcHitInfo(e.Location);
            if (e.Button == MouseButtons.Left && hit.Page?.ShowCloseButton == DefaultBoolean.True
                && CloseButtonBounds(GetTabRect(TabPages.IndexOf(hit.Page))).Contains(e.Location))
            {
                CloseButtonClick?.Invoke(this, new ClosePageButtonEventArgs(hit.Page));
                return;
            }
            base.OnMouseDown(e);
            // Any right click on a header is reported as a DropDown header button; DevExpress
            // raises this event only for the buttons in its CustomHeaderButtons collection.
            if (e.Button == MouseButtons.Right && hit.HitTest == XtraTabHitTest.PageHeader)
            {
                CustomHeaderButtonClick?.Invoke(this, new CustomHeaderButtonEventArgs(new CustomHeaderButton(ButtonPredefines.DropDown)));
            }
        }

        private static Rectangle CloseButtonBounds(Rectangle header) =>
            new Rectangle(header.Right - CloseSize - 4, header.Top + (header.Height - CloseSize) / 2, CloseSize, CloseSize);
    }
}

namespace DevExpress.XtraTab.ViewInfo
{
    public enum XtraTabHitTest
    {
        None,
        PageHeader
    }

    public class XtraTabHitInfo
    {
        public XtraTabHitInfo(XtraTabHitTest hitTest, XtraTabPage page)
        {
            HitTest = hitTest;
            Page = page;
        }

        public XtraTabHitTest HitTest { get; }
        public XtraTabPage Page { get; }
    }

    public class ClosePageButtonEventArgs : EventArgs
    {
        public ClosePageButtonEventArgs(XtraTabPage page)
        {
            Page = page;
        }

        public XtraTabPage Page { get; }
    }

    public class CustomHeaderButton
    {
        public CustomHeaderButton(ButtonPredefines kind)
        {
            Kind = kind;
        }

        public ButtonPredefines Kind { get; }
    }

    public class CustomHeaderButtonEventArgs : EventArgs
    {
        public CustomHeaderButtonEventArgs(CustomHeaderButton button)
        {
            Button = button;
        }

        public CustomHeaderButton Button { get; }
    }

    public delegate void CustomHeaderButtonEventHandler(object sender, CustomHeaderButtonEventArgs e);
}
