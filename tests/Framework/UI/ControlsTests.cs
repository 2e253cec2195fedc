/*
 * Exercises the framework's drop-down check list selector, its tree list with tri-state checking,
 * the borderless button, the progress dialog and menu item ids. Each test class builds its
 * controls in its constructor and shows them on a form. It then drives them through Ui's
 * reflection helpers, which call the protected On... handlers as real input would. Handlers append
 * event names or state changes to a list, so tests can assert on what fired and in which order.
 * All classes share the "WinForms" xUnit collection, so their tests never run in parallel with
 * each other.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brarovo.Framework.UI.Common;
using Brarovo.Framework.UI.Common.Tree;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Nodes;
using Xunit;
using MenuItem = Brarovo.Framework.UI.Common.MenuItem;

namespace Brarovo.Tests.Framework.UI
{
    [Collection("WinForms")]
    public class DropDownListSelectorTests
    {
        private readonly DropDownListSelector selector = new DropDownListSelector { Caption = "Склады" };
        /// <summary>
        /// Event names in arrival order; some tests check only membership, others the exact
        /// sequence.
        /// </summary>
        private readonly List<string> events = new List<string>();

        public DropDownListSelectorTests()
        {
            // Showing the form gives the selector a live window before data and handlers are
            // attached.
            var form = new Form();
            form.Controls.Add(selector);
            form.Show();
            // Every test starts with these two entries and nothing selected.
            selector.Data = new[] { "Бар", "Кухня" };
            selector.Changed += (s, e) => events.Add("changed");
            selector.OnSelectionChanged += () => events.Add("selection");
            selector.OnClosed += () => events.Add("closed");
        }

        /// <summary>
        /// Reads the selector's Menu field by reflection through Ui.Field, the only way the tests
        /// reach the drop-down.
        /// </summary>
        private ContextMenuStrip Menu => Ui.Field<ContextMenuStrip>(selector, "Menu");

        /// <summary>
        /// Finds an entry by its text; First throws when no entry matches, which fails the test.
        /// </summary>
        private ToolStripItem Item(string text) => Menu.Items.Cast<ToolStripItem>().First(i => i.Text == text);

        [Fact]
        public void CheckedItemsAreTheSelectionAndTheCaptionFollowsIt()
        {
            selector.ShowMenu();
            // With nothing selected before, clicking "Кухня" checks it and makes it the only
            // selected value.
            Item("Кухня").PerformClick();
            Assert.Equal(new[] { "Кухня" }, selector.GetSelectedData<string>());
            Assert.True(((ToolStripMenuItem)Item("Кухня")).Checked);

            // Selecting all and then closing should set the caption to "Все" and raise all three
            // events.
            Item("Выбрать все").PerformClick();
            Item("Закрыть").PerformClick();
            Assert.Equal("Все", selector.Button.Text);
            Assert.Contains("selection", events);
            Assert.Contains("changed", events);
            Assert.Contains("closed", events);

            selector.ShowMenu();
            // Clearing through "Снять все" leaves an empty selection rather than null, since
            // Assert.Empty rejects null.
            Item("Снять все").PerformClick();
            Assert.Empty(selector.GetSelectedData<string>());
            // The caption handler maps the selected value to text, so setting SelectedData in code
            // refreshes the tooltip as "БАР".
            selector.ButtonCaptionHandler = o => ((string)o).ToUpperInvariant();
            selector.SelectedData = new[] { "Бар" };
            Assert.Equal("БАР", selector.Button.ToolTip);
        }

        [Fact]
        public void EqualValuesAreCheckedAndNullSelectionOrDataEmptiesTheMenu()
        {
            // A new string instance with the same characters still checks the item, so matching
            // goes by equality, not by reference.
            selector.SelectedData = new[] { new string("Бар".ToCharArray()) };
            selector.ShowMenu();
            Assert.True(((ToolStripMenuItem)Item("Бар")).Checked);
            // Clearing the log isolates the events raised by the null assignment below.
            events.Clear();

            // A null selection unchecks the item and drops it from the tooltip, which may itself
            // be null, hence the ?? fallback.
            selector.SelectedData = null;
            Assert.False(((ToolStripMenuItem)Item("Бар")).Checked);
            Assert.DoesNotContain("Бар", selector.Button.ToolTip ?? "");
            // Each event must fire exactly once; sorting descending puts "selection" before
            // "changed" whatever order they came in.
            Assert.Equal(new[] { "selection", "changed" }, events.OrderByDescending(e => e));

            // Null data removes the data entries from the menu without reopening it.
            selector.Data = null;
            Assert.DoesNotContain(Menu.Items.Cast<ToolStripItem>(), i => i.Text == "Бар");
        }

        [Fact]
        public void AClickedItemIsTheCaptionOnceTheMenuIsGone()
        {
            selector.ShowMenu();
            // A move then a mouse-up 5 pixels inside the item's bounds imitates a real click,
            // raised through the menu's protected handlers.
            var at = Item("Бар").Bounds;
            var mouse = new MouseEventArgs(MouseButtons.Left, 1, at.X + 5, at.Y + 5, 0);
            Ui.Raise(Menu, "OnMouseMove", mouse);
            Ui.Raise(Menu, "OnMouseUp", mouse);

            // Unlike PerformClick, this click closes the list; the caption shows the clicked item
            // and the events come as changed, selection, closed.
            Assert.False(Menu.Visible);
            Assert.Equal("Бар", selector.Button.Text);
            Assert.Equal(new[] { "changed", "selection", "closed" }, events);
        }

        [Fact]
        public void OnClosingCanKeepTheListOpen()
        {
            // The handler cancels closing while exactly one item is selected.
            selector.OnClosing += (selected, args) => args.Cancel = selected.Count == 1;
            selector.ShowMenu();
            Item("Бар").PerformClick();

            // Only "Бар" is checked, so the close is cancelled and no "closed" event is raised.
            Item("Закрыть").PerformClick();
            Assert.True(Menu.Visible);
            Assert.DoesNotContain("closed", events);

            // With two items checked the handler allows closing and the menu hides.
            Item("Кухня").PerformClick();
            Item("Закрыть").PerformClick();
            Assert.False(Menu.Visible);
        }
    }

    [Collection("WinForms")]
    public class BrarovoTreeListTests
    {
        /// <summary>
        /// Checking must be on for check states to exist; the fixed size gives nodes real on-screen
        /// bounds for the click test.
        /// </summary>
        private readonly BrarovoTreeList tree = new BrarovoTreeList { EnableChecking = true, Size = new Size(200, 200) };
        private readonly TreeListNode drinks = new TreeListNode("Напитки");
        private readonly TreeListNode coffee = new TreeListNode("Кофе");
        private readonly TreeListNode tea = new TreeListNode("Чай");
        /// <summary>
        /// Each NodeCheckStateChanged is logged as node text plus its new state, in raising order.
        /// </summary>
        private readonly List<string> changes = new List<string>();

        public BrarovoTreeListTests()
        {
            drinks.Nodes.Add(coffee);
            drinks.Nodes.Add(tea);
            tree.Nodes.Add(drinks);
            var form = new Form();
            form.Controls.Add(tree);
            form.Show();
            // Expanding lays out the child nodes, which the focus and bounds used below rely on.
            tree.ExpandAll();
            tree.NodeCheckStateChanged += (s, e) => changes.Add(e.Node.Text + " " + e.State);
        }

        [Fact]
        public void ChildrenFollowTheirParentAndAParentOfMixedChildrenIsIndeterminate()
        {
            // Checking the parent cascades to both children; the log shows the parent first, then
            // each child.
            tree.SetCheckState(drinks, CheckState.Checked);
            Assert.Equal(CheckState.Checked, tree.GetCheckState(tea));

            tree.FocusedNode = coffee;
            // Space on the focused node toggles it from Checked to Unchecked, as a key press
            // through OnKeyDown would.
            Ui.Press(tree, Keys.Space);

            Assert.Equal(CheckState.Unchecked, tree.GetCheckState(coffee));
            // One child checked and one not makes the parent Indeterminate, logged after the
            // child's own change.
            Assert.Equal(CheckState.Indeterminate, tree.GetCheckState(drinks));
            Assert.Equal(new[] { "Напитки Checked", "Кофе Checked", "Чай Checked", "Кофе Unchecked", "Напитки Indeterminate" }, changes);
            // The parent's state image follows its state; the test pins index 2 for this case.
            Assert.Equal(2, drinks.StateImageIndex);
        }

        [Fact]
        public void ClickOnTheStateImageTogglesTheNode()
        {
            var bounds = tea.Bounds;
            // The state image sits left of the node's text bounds, so a mouse-down 8 pixels left
            // of them at mid-height hits it and checks the node.
            Ui.Click(tree, MouseButtons.Left, new Point(bounds.Left - 8, bounds.Top + bounds.Height / 2));

            Assert.Equal(CheckState.Checked, tree.GetCheckState(tea));
            // A node that was never added to this tree is rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => tree.GetCheckState(new TreeListNode("Чужой")));
        }
    }

    [Collection("WinForms")]
    public class ButtonsAndDialogsTests
    {
        [Fact]
        public void BorderlessButtonIsDrawnFlatByItsOwnPainter()
        {
            var flat = new BorderlessSimpleButton { Size = new Size(60, 24), BackColor = Color.Red };
            var plain = new SimpleButton { Size = new Size(60, 24), BackColor = Color.Red };

            // Both buttons have a red background, but only the borderless one keeps red in the
            // corner pixel; the standard button paints something else there.
            Assert.Equal(Color.Red.ToArgb(), Corner(flat));
            Assert.NotEqual(Color.Red.ToArgb(), Corner(plain));
        }

        /// <summary>
        /// Renders the control off-screen into a bitmap of its own size and returns the top-left
        /// pixel as ARGB, where a border would be drawn.
        /// </summary>
        private static int Corner(Control button)
        {
            using (var bitmap = new Bitmap(button.Width, button.Height))
            {
                button.DrawToBitmap(bitmap, new Rectangle(Point.Empty, button.Size));
                return bitmap.GetPixel(0, 0).ToArgb();
            }
        }

        [Fact]
        public void ProgressSetFromAnotherThreadClosesTheDialogAndCancelDropsLaterUpdates() => Ui.OnUiThread(() =>
        {
            // ShowDialog blocks in a modal loop, so updates come from a pool thread started on
            // Shown; CloseProgress from that thread must end the dialog with OK.
            var done = new ProgressBarForm();
            done.Shown += (s, e) => Task.Run(() =>
            {
                done.SetProgress(50);
                done.CloseProgress();
            });
            Assert.Equal(DialogResult.OK, done.ShowDialog());

            var cancelled = new ProgressBarForm();
            cancelled.Shown += (s, e) => Task.Run(() =>
            {
                cancelled.SetProgress(10);
                // The cancel click is posted to the UI thread with BeginInvoke, where a user's
                // click would run, and the dialog returns Cancel.
                cancelled.BeginInvoke(new Action(() => cancelled.buttonCancel.PerformClick()));
            });
            Assert.Equal(DialogResult.Cancel, cancelled.ShowDialog());
            // After cancelling, a later SetProgress is ignored: the private progress bar still
            // shows the 10 set before.
            cancelled.SetProgress(90);
            Assert.Equal(10, Ui.Field<ProgressBarControl>(cancelled, "progress").Position);
        });
    }

    [Collection("WinForms")]
    public class MainMenuModelTests
    {
        /// <summary>
        /// Returns a new item on each read; its id is expected to come from this property's name.
        /// </summary>
        private static MenuItem Orders => new MenuItem("Заказы", (Action)(() => { }));

        [Fact]
        public void ItemIdsComeFromTheDeclaringMethodOrPropertyOrTheQualifyingId()
        {
            // The id is expected to be the declaring type's full name, a space, then the name of
            // the method that built the item.
            var byMethod = new MenuItem("Склады", (Action)(() => { }));
            // The qualifying id replaces the member name in the id, and the item passed in becomes
            // its Tag.
            var qualified = new MenuItem("Склады", byMethod, qualifyingId: "Stores");
            // The separator sits at index 1, so the Orders item is at index 2.
            var group = new MenuGroup("Учёт", new BaseMenuItem[] { byMethod, new MenuSeparator(), Orders, qualified }, "accounting");

            string type = typeof(MainMenuModelTests).FullName;
            Assert.Equal(type + " " + nameof(ItemIdsComeFromTheDeclaringMethodOrPropertyOrTheQualifyingId), byMethod.Id);
            Assert.Equal(type + " Orders", ((MenuItem)group.Items[2]).Id);
            Assert.Equal(type + " Stores", qualified.Id);
            Assert.Same(byMethod, qualified.Tag);
        }
    }
}
