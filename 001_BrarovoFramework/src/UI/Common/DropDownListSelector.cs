/*
 * Implements a multi-select drop-down: a button opens a context menu with one checkable item per
 * Data entry, and the checked entries are kept in a separate selection list. Setting Data marks
 * the menu stale, and FillList rebuilds it either at once while it is shown or on the next button
 * click. Clicking items, Select all or Clear all, or assigning SelectedData, changes the selection
 * and raises OnSelectionChanged, whose internal handler rebuilds the button text and tooltip and
 * raises Changed. Closing through an item click is blocked, an empty selection may be filled with
 * all data on close, and OnClosing listeners can keep the menu open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Brarovo.Framework.Common;
using Brarovo.Framework.GuiCommon;
using Brarovo.Framework.GuiCommon.Controls;
using Brarovo.Framework.Properties;

namespace Brarovo.Framework.UI.Common
{
    public class DropDownListSelector : XtraUserControl, IChangeable
    {
        /// <summary>
        /// Fixed menu items are created once and re-added around the data items on every FillList.
        /// </summary>
        readonly ToolStripItem chooseAllMenuItem;
        readonly ToolStripItem chooseNoneMenuItem;
        readonly ToolStripItem closeMenuItem;
        
        /// <summary>
        /// Selection entries are matched to data and menu tags with Equals (List.Contains), not by
        /// reference.
        /// </summary>
        private readonly List<object> _data = new List<object>();
        private readonly List<object> _selectedData = new List<object>();

        private ToStringHandler _buttonCaptionHandler;
        private ToStringHandler _listCaptionHandler;
        private string caption = String.Empty;
        private string visibleCaption = String.Empty;
        /// <summary>
        /// Set when Data changes while the menu is hidden, and cleared by FillList, so the data
        /// items are rebuilt before the menu is next shown.
        /// </summary>
        private bool needUpdateMenuItems;
        /// <summary>
        /// Defaults to true, so closing with nothing selected selects all data.
        /// </summary>
        private bool isNeedSelectAll = true;

        public bool NeedCheckAll { get; set; }

        public DropDownListSelector()
        {
            InitializeComponent();

            _buttonCaptionHandler = o => o.ToString();
            _listCaptionHandler = o => o.ToString();
            // Closing with CloseCalled is not one of the reasons Menu_Closing cancels, so this
            // item really closes the menu.
            closeMenuItem = new ToolStripMenuItem(Resources.CloseAction, null, (sender, args) => Menu.Close(ToolStripDropDownCloseReason.CloseCalled));
            chooseAllMenuItem = new ToolStripMenuItem(Resources.SelectAllAction);
            chooseNoneMenuItem = new ToolStripMenuItem(Resources.ClearAllAction);
            chooseAllMenuItem.Click += chooseAllMenuItem_Click;
            chooseNoneMenuItem.Click += chooseNoneMenuItem_Click;

            // Every selection change runs this handler first, which refreshes the button before
            // Changed and later subscribers fire.
            OnSelectionChanged += DropDownListSelector_OnSelectionChanged;

            Button.ShowToolTips = true;
            // Mono hides the menu after an item's click without raising Closed, so the closed state
            // follows the menu's visibility.
            Menu.VisibleChanged += (sender, args) => { if (!Menu.Visible) Menu_Closed(sender, null); };
            Menu.Closing += Menu_Closing;
            Menu.Opened += Menu_Opened;
        }

        private void chooseAllMenuItem_Click(object sender, EventArgs e)
        {
            SelectAll();
        }

        [Localizable(true)]
        public string Caption
        {
            get
            {
                return caption;
            }
            set
            {
                // UpdateCaption later overwrites both; Caption itself only shows again while
                // nothing is selected and not all items are selected.
                Button.ToolTip = value;
                Button.Text = value;
                caption = value;
            }
        }

        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IList SelectedData
        {
            get
            {
                return _selectedData;
            }

            set
            {
                _selectedData.Clear();
                if (value != null)
                {
                    // Null entries are dropped; a null value clears the selection.
                    _selectedData.AddRange(value.Cast<Object>().Where(item => item != null));
                }
                // Check marks are only synced when the menu items are current; otherwise
                // FillList applies them on the next build.
                if (!needUpdateMenuItems)
                {
                    using (Menu.WithoutLayout())
                    {
                        Menu
                            .Items
                            .OfType<ToolStripMenuItem>()
                            .ForEach(menuItem => menuItem.Checked = _selectedData.Contains(menuItem.Tag));
                    }
                }
                // Raised even when the assigned selection equals the current one.
                if (OnSelectionChanged != null) OnSelectionChanged();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        public IList Data
        {
            get
            {
                return _data;
            }

            // The selection is not trimmed to the new data and no selection event is raised, so
            // entries absent from the new data stay selected.
            set
            {
                _data.Clear();

                if (value != null)
                {
                    _data.AddRange(value.Cast<object>());
                }
                // While the menu is shown it is rebuilt at once; otherwise the rebuild waits
                // until the button next opens it. A null value empties the data.
                if (Menu.Visible)
                {
                    FillList();
                }
                else
                {
                    needUpdateMenuItems = true;
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        public ToStringHandler ButtonCaptionHandler
        {
            get { return _buttonCaptionHandler; }
            // The handler must not be null while anything is selected, since UpdateCaption calls
            // it for each selected entry.
            set
            {
                _buttonCaptionHandler = value;
                UpdateCaption();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ToStringHandler ListCaptionHandler
        {
            get { return _listCaptionHandler; }
            set
            {
                _listCaptionHandler = value;
                // Only an up-to-date menu is rebuilt here; a stale one is rebuilt with the new
                // handler on the next open anyway.
                if (!needUpdateMenuItems)
                {
                    FillList();
                }
            }
        }

        public bool IsNeedSelectAll
        {
            get
            {
                return isNeedSelectAll;
            }
            set
            {
                isNeedSelectAll = value;
            }
        }

        public event EventHandler Changed;

        public event SelectionChanged OnSelectionChanged;

        public event Closed OnClosed;

        public event Closing OnClosing;

        private void Menu_Opened(object sender, EventArgs e)
        {
            Button.Image = Resources.Up;
            UpdateCaption();
        }

        /// <summary>
        /// Runs from Menu.VisibleChanged with null arguments, so e must not be used here.
        /// </summary>
        private void Menu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            Button.Image = Resources.Down;
            UpdateCaption();
            if (OnClosed != null) OnClosed();
        }

        private void chooseNoneMenuItem_Click(object sender, EventArgs e)
        {
            _selectedData.Clear();
            // The tag filter leaves the fixed action items alone and touches only data items.
            Menu
                .Items
                .OfType<ToolStripMenuItem>()
                .Where(menuItem => _data.Contains(menuItem.Tag))
                .ForEach(menuItem => menuItem.Checked = false);
            if (OnSelectionChanged != null) OnSelectionChanged();
        }

        public bool IsAllItemsSelected()
        {
            // Extra selected values don't matter: with data [A, B] and selection [A, B, X] this is
            // true, and with empty data it is always false.
            return _data.Count != 0 && _data.All(_selectedData.Contains);
        }

        public bool NoItemsSelected()
        {
            return _selectedData.Count == 0;
        }

        void DropDownListSelector_OnSelectionChanged()
        {
            UpdateCaption();
            if (Changed != null) Changed(this, new EventArgs());
        }

        /// <summary>
        /// With the default handler and selection [A, C] out of data [A, B, C], the tooltip and
        /// text are "A, C"; selecting all three keeps the tooltip "A, B, C" but shows the All
        /// resource as text, and while the menu is open the text is the close action.
        /// </summary>
        private void UpdateCaption()
        {
            StringBuilder caption;
            using (Button.WithoutLayout())
            {
                caption = new StringBuilder(200);
                foreach (var o in _selectedData)
                {
                    if (caption.Length > 0)
                    {
                        caption.Append(", ");
                    }
                    caption.Append(_buttonCaptionHandler(o));
                }
                Button.ToolTip = caption.ToString();
                if (Menu.Visible)
                {
                    Button.Text = Resources.CloseAction;
                }
                else if (IsAllItemsSelected())
                {
                    Button.Text = Resources.All;
                }
                else
                {
                	Button.Text = _selectedData.Count == 0 ? Caption : caption.ToString();
                }
            }
        }

        /// <summary>
        /// Selected entries that are not of type T are skipped rather than cast.
        /// </summary>
        public List<T> GetSelectedData<T>()
        {
            return _selectedData.OfType<T>().ToList();
        }

        private void FillList()
        {
            using (this.WithoutLayout())
            using (Menu.WithoutLayout())
            {
                // Handlers are detached before clearing so discarded items no longer hold a
                // reference back to this control.
                Menu.Items.OfType<ToolStripMenuItem>().Do(item => item.Click -= item_Click);
                Menu.Items.Clear();
                Menu.Items.Add(chooseAllMenuItem);
                Menu.Items.Add(chooseNoneMenuItem);
                Menu.Items.Add(new ToolStripSeparator());
                var menuItems = _data
                    .Select(dataItem => new ToolStripMenuItem(_listCaptionHandler(dataItem)) { Tag = dataItem, Checked = false })
                    .Do(menuItem => menuItem.Click += item_Click)
                    .ToArray();
                // Matching uses Equals on Tag, as the selection's Contains does, so a selected
                // value that equals a data entry but is a different object is checked too.
                _selectedData.ForEach(
                    selectedItem =>
                        menuItems
                        .OfType<ToolStripMenuItem>()
                        .Where(menuItem => Equals(menuItem.Tag, selectedItem))
                        .ForEach(item => item.Checked = true));
                Menu.Items.AddRange(menuItems);
                Menu.Items.Add(new ToolStripSeparator());
                Menu.Items.Add(closeMenuItem);
                // Cleared only after a full rebuild, which lets the SelectedData and
                // ListCaptionHandler setters rely on the menu matching Data.
                needUpdateMenuItems = false;
            }
        }

        private void item_Click(object sender, EventArgs e)
        {
            var menuItem = sender as ToolStripMenuItem;
            if (menuItem == null)
                return;

            // The check mark decides the direction, so the menu must be current for the selection
            // to toggle correctly; List.Remove drops only the first equal entry.
            if (menuItem.Checked)
                _selectedData.Remove(menuItem.Tag);
            else
                _selectedData.Add(menuItem.Tag);
            menuItem.Checked = !menuItem.Checked;
            if (OnSelectionChanged != null) OnSelectionChanged();
        }

        private void SelectAll()
        {
            using (this.WithoutLayout())
            using (Menu.WithoutLayout())
            {
                _selectedData.Clear();
                // Duplicates in Data are copied into the selection as they are.
                _selectedData.AddRange(_data);
                // A stale menu is skipped because FillList will set the check marks from the
                // selection.
                if (!needUpdateMenuItems)
                {
                    Menu
                        .Items
                        .OfType<ToolStripMenuItem>()
                        .Where(menuItem => _data.Contains(menuItem.Tag))
                        .ForEach(menuItem => menuItem.Checked = true);
                }
            }
            if (OnSelectionChanged != null) OnSelectionChanged();
        }

        private void defaultsMenuItem_Click(object sender, EventArgs e)
        {
            if (IsNeedSelectAll)
                SelectAll();
        }

        private void Button_Click(object sender, EventArgs e)
        {
            if (Menu.Visible)
            {
                Menu.Close(ToolStripDropDownCloseReason.CloseCalled);
            }
            else
            {
                if (needUpdateMenuItems)
                {
                    FillList();
                }
                // Shown one pixel below the control's bottom edge, in this control's coordinates.
                Menu.Show(this, 0, Height + 1);
            }
        }

        private void Menu_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            // Keeps the menu open after a data item or Select all / Clear all is clicked, so
            // several items can be toggled in one visit.
            if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked)
            {
                e.Cancel = true;
            }
            if (e.CloseReason == ToolStripDropDownCloseReason.AppClicked ||
                e.CloseReason == ToolStripDropDownCloseReason.AppFocusChange)
            {
                // PointToClient converts the screen cursor into this control's coordinates, where
                // Button.Bounds lives. A click on the button is left to Button_Click, which closes
                // the menu itself instead of letting it close and then reopen.
                if (Button.Bounds.Contains(PointToClient(Cursor.Position)))
                {
                    e.Cancel = true;
                }
            }
            if (!e.Cancel)
            {
                // Runs before OnClosing, so listeners see the filled selection, and it stays
                // filled even if a listener cancels the close.
                if (_selectedData.Count == 0)
                {
                    defaultsMenuItem_Click(this, EventArgs.Empty);
                }
                if (OnClosing != null)
                {
                    var closingArgs = new ClosingDropDownListSelectorArgs { Cancel = false };
                    // Listeners get the live selection list, not a copy.
                    OnClosing(_selectedData, closingArgs);
                    if (closingArgs.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        public void ShowMenu()
        {
            // Goes through Button_Click, so it toggles: an open menu is closed instead.
            Button.PerformClick();
        }

        protected override void Dispose(bool disposing)
        {
            // The container also disposes the Menu created with it; the Button goes with the base
            // class's child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(DropDownListSelector));
            this.Button = new DevExpress.XtraEditors.SimpleButton();
            this.Menu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.SuspendLayout();
            // 
            // Button
            // 
            this.Button.Appearance.Options.UseTextOptions = true;
            this.Button.Appearance.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            this.Button.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            resources.ApplyResources(this.Button, "Button");
            this.Button.Image = global::Brarovo.Framework.Properties.Resources.Down;
            this.Button.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleRight;
            this.Button.Name = "Button";
            this.Button.Click += new System.EventHandler(this.Button_Click);
            // 
            // Menu
            // 
            this.Menu.Name = "Menu";
            resources.ApplyResources(this.Menu, "Menu");
            // 
            // DropDownListSelector
            // 
            this.Controls.Add(this.Button);
            this.Name = "DropDownListSelector";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;
        public DevExpress.XtraEditors.SimpleButton Button;
        private System.Windows.Forms.ContextMenuStrip Menu;
    }

    /// <summary>
    /// A listener sets Cancel to true to keep the menu open; Menu_Closing then cancels the close.
    /// </summary>
    public class ClosingDropDownListSelectorArgs : EventArgs
    {
        public Boolean Cancel;
    }
}
