/*
 * Keeps the tabs of one XtraTabControl in step with a set of dictionaries keyed by a string tab
 * id. The same id is stored in each page's Tag, so a selected page can be mapped back to its
 * control and handlers. Pages come in through AddOrSelectPage, which either reselects an existing
 * id or builds a BrarovoTabPage and registers its close, focus and lost-focus handlers. Pages go
 * out through DeleteTab, which asks the close handler first, and DeleteTabWithNoCheck, which picks
 * the next selection and clears every map. Selection changes funnel into OnSelectedTabPageChanged,
 * and UpdateVisibility hides the tab control when no page is left and raises
 * VisibilityUpdatedEvent.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using DevExpress.XtraTab.ViewInfo;
using JetBrains.Annotations;
using Brarovo.Framework.Common;
using Brarovo.Framework.Properties;
using Brarovo.Framework.Plugin;

namespace Brarovo.Framework.UI.Common
{
	public partial class BaseTabManager
	{
		/// <summary>
		/// Each constructed manager adds its context menu here, so this static list holds the menus
		/// of every manager created in the process.
		/// </summary>
		public static List<ContextMenuStrip> AttachedMenus = new List<ContextMenuStrip>();

		private readonly XtraTabControl tabControl;
		/// <summary>
		/// The id-keyed maps below are filled together in AddOrSelectPage, cleared together in
		/// DeleteTabWithNoCheck and re-keyed together by ChangeId.
		/// </summary>
		private readonly Dictionary<string, UserControl> controlMap = new Dictionary<string, UserControl>();
		private readonly Dictionary<string, CloseTabHandler> handlersMap = new Dictionary<string, CloseTabHandler>();
		private readonly Dictionary<string, int?> helpMap = new Dictionary<string, int?>();
		/// <summary>
		/// Maps a page to the page that was selected just before it was last selected;
		/// DeleteTabWithNoCheck uses it to return to that page when the selected tab is closed.
		/// </summary>
		private readonly Dictionary<XtraTabPage, XtraTabPage> prevSelectedPage = new Dictionary<XtraTabPage, XtraTabPage>();
		private readonly Dictionary<string, FocusTabHandler> focusHandlersMap = new Dictionary<string, FocusTabHandler>();
		private readonly Dictionary<string, Action<UserControl>> lostFocusHandlersMap = new Dictionary<string, Action<UserControl>>();
		private readonly Dictionary<string, BrarovoTabPage> tabMap = new Dictionary<string, BrarovoTabPage>();
		private readonly ContextMenuStrip contextMenu;

		/// <summary>
		/// Флаг, показывающий обновляется ли в данный момент видимость таб контрола. Изменился в этом классе и в контуре,
		/// который подписан на событие об обновлении видимости.
		/// </summary>
		private bool updatingVisibility;

		/// <summary>
		/// MainFormInstance.MainForm must already be set, since its Deactivate event is subscribed
		/// here. The AfterInit hook runs before the first UpdateVisibility, and with no pages yet
		/// that call hides the tab control.
		/// </summary>
		public BaseTabManager(XtraTabControl tabControl)
		{
			this.tabControl = tabControl;
			this.tabControl.CloseButtonClick += tabControl_CloseButtonClick;
			this.tabControl.MouseMove += tabControl_MouseMove;
			this.tabControl.MouseLeave += tabControl_MouseLeave;
			this.tabControl.SelectedPageChanged += tabControl_SelectedPageChanged;
			this.tabControl.MouseDown += tabControl_MouseDown;
			contextMenu = new ContextMenuStrip();
			AttachedMenus.Add(contextMenu);
			MainFormInstance.MainForm.Deactivate += MainForm_Deactivate;
			contextMenu.ShowCheckMargin = false;
			contextMenu.ShowImageMargin = false;
			this.tabControl.CustomHeaderButtonClick += tabControl_CustomHeaderButtonClick;
			// тут вызываем афтерИнит и переопределяем его
			AfterInitInternal();
			UpdateVisibility();
		}

		public Control TabControl
		{
			get { return tabControl; }
		}

		private VisibilityUpdated visibilityUpdated;

		/// <summary>
		/// Returns a copy, so callers can close tabs while iterating over it.
		/// </summary>
		public List<String> AllTabIds
		{
			get { return new List<string>(tabMap.Keys); }
		}

		public List<String> AllTabIdsReverse
		{
			get
			{
				var result = new List<string>(tabMap.Keys);
				result.Reverse();
				return result;
			}
		}

		/// <summary>
		/// Флаг, показывающий обновляется ли в данный момент видимость таб контрола. Изменился в этом классе и в контуре,
		/// который подписан на событие об обновлении видимости.
		/// </summary>
		public bool UpdatetingVisibility
		{
			get { return updatingVisibility; }
		}

		/// <summary>
		/// Re-keys every per-tab map from lastId to newId and stores newId in the page Tag. If
		/// newId is already in use, Add throws partway through and the maps are left out of step.
		/// </summary>
		public void ChangeId(String lastId, String newId)
		{
			if (tabMap.ContainsKey(lastId))
			{
				tabMap[lastId].Tag = newId;
				var tabPage = tabMap[lastId];
				tabMap.Remove(lastId);
				tabMap.Add(newId, tabPage);
				var userControl = controlMap[lastId];
				controlMap.Remove(lastId);
				controlMap.Add(newId, userControl);
				var closeHandler = handlersMap[lastId];
				handlersMap.Remove(lastId);
				handlersMap.Add(newId, closeHandler);
				var focusHandler = focusHandlersMap[lastId];
				focusHandlersMap.Remove(lastId);
				focusHandlersMap.Add(newId, focusHandler);
				helpMap[newId] = helpMap[lastId];
				helpMap.Remove(lastId);
				if (lostFocusHandlersMap.ContainsKey(lastId))
				{
					lostFocusHandlersMap[newId] = lostFocusHandlersMap[lastId];
					lostFocusHandlersMap.Remove(lastId);
				}
			}
		}

		/// <summary>
		/// Wraps past the last page: with three pages, index 2 goes to 0 and index 0 goes to 1.
		/// </summary>
		public void SelectNexTabPage()
		{
			var i = tabControl.SelectedTabPageIndex;
			tabControl.SelectedTabPageIndex = i == (tabControl.TabPages.Count - 1) ? 0 : i + 1;
		}

		public bool ContainsTab(String id)
		{
			return tabMap.ContainsKey(id);
		}

		public bool SelectTabById(String id)
		{
			if (tabMap.ContainsKey(id))
			{
				tabControl.SelectedTabPage = tabMap[id];
				return true;
			}

			return false;
		}

		public BrarovoTabPage GetTabById(String id)
		{
			if (tabMap.ContainsKey(id))
			{
				return tabMap[id];
			}
			return null;
		}

		/// <summary>
		/// Reads the id from the selected page's Tag and returns null when nothing is selected.
		/// </summary>
		public UserControl GetCurrentControl()
		{
			return tabControl.SelectedTabPage == null ? null : GetControlById(tabControl.SelectedTabPage.Tag.ToString());
		}

		public string GetCurrentTabId()
		{
			return tabControl.SelectedTabPage == null ? null : tabControl.SelectedTabPage.Tag.ToString();
		}

		public UserControl GetControlById(String id)
		{
			return controlMap.ContainsKey(id) ? controlMap[id] : null;
		}

		public void AsyncUpdateTabPages()
		{
			foreach (UserControl userControl in controlMap.Values)
			{
				if (userControl is ISupportAsyncUpdate)
				{
					(userControl as ISupportAsyncUpdate).AsyncUpdateControl();
				}
			}
		}

		/// <summary>
		/// Requires a selected page; with none, SelectedTabPage is null and the Tag access throws.
		/// </summary>
		public void DeleteCurrentTab()
		{
			var id = tabControl.SelectedTabPage.Tag.ToString();
			DeleteTab(id);
		}

		/// <summary>
		/// Closes without asking the page's close handler.
		/// </summary>
		public void DeleteCurrentTabWithNoCheck()
		{
			var id = tabControl.SelectedTabPage.Tag.ToString();
			DeleteTabWithNoCheck(id);
		}

		/// <summary>
		/// Linear search comparing controls by reference; returns null when the control has no tab.
		/// </summary>
		public string GetTabIdByControl(UserControl control)
		{
			foreach (string id in tabMap.Keys)
			{
				if (tabMap[id].UserControl == control)
				{
					return id;
				}
			}
			return null;
		}

		public void DeleteTab(UserControl control)
		{
			var id = GetTabIdByControl(control);
			if (id != null)
			{
				DeleteTab(id);
			}
		}

		/// <summary>
		/// Удаляет из менеджера таб с данным id, если таковой имеется.
		/// </summary>
		/// <param name="id">Идентификатор таба</param>
		/// <returns>True, если таб существует и был успешно удален, false - в противном случае</returns>
		public Boolean DeleteTabIfExists([NotNull] string id)
		{
			// The ContainsTab guard matters because DeleteTab indexes handlersMap directly and
			// throws KeyNotFoundException for an unknown id.
			return ContainsTab(id) && DeleteTab(id);
		}

		/// <summary>
		/// The SelectedPageChanged handler is detached while the closing tab is selected.
		/// OnSelectedTabPageChanged is called directly instead, with closing set to true, so the
		/// page's focus handler knows the tab is closing. A null close handler closes without
		/// asking, and a handler returning false leaves the tab open and selected. The finally
		/// block reattaches the handler even when a lookup throws.
		/// </summary>
		public bool DeleteTab(String id)
		{
			try
			{
				tabControl.SelectedPageChanged -= tabControl_SelectedPageChanged;
				var handler = handlersMap[id];

				var lastPage = tabControl.SelectedTabPage;

				// The tab being closed is selected first, so it is the visible page while its
				// close handler decides.
				tabControl.SelectedTabPage = tabMap[id];
				OnSelectedTabPageChanged(lastPage, tabMap[id], true);
				if (handler == null || handler(controlMap[id]))
				{
					DeleteTabWithNoCheck(id);
					UpdateVisibility();
					return true;
				}
				return false;
			}
			finally
			{
				tabControl.SelectedPageChanged += tabControl_SelectedPageChanged;
			}
		}

		public bool DeleteAllTabs()
		{
			// Every handler is asked before anything is closed, so one refusal keeps all tabs.
			// With three tabs and one handler returning false, tabsToDelete holds two ids; two
			// differs from three, and the method returns false without closing any.
			var tabsToDelete = new List<string>();
			foreach (var id in AllTabIds)
			{
				var handler = handlersMap[id];
				if (handler == null || handler(GetControlById(id)))
				{
					tabsToDelete.Add(id);
				}
			}
			if (tabsToDelete.Count != AllTabIds.Count)
			{
				return false;
			}
			foreach (var id in tabsToDelete)
			{
				DeleteTabWithNoCheck(id);
			}
			return true;
		}

		public void SetTabCaption(String id, String caption)
		{
			if (tabMap.ContainsKey(id))
			{
				tabMap[id].Text = caption;
			}
		}

		public String GetTabCaption(String id)
		{
			// Returns an empty string rather than null for an unknown id.
			return tabMap.ContainsKey(id) ? tabMap[id].Text : "";
		}

		[CanBeNull]
		public Int32? GetTabHelpIndex(string id)
		{
			// Null both for an unknown id and for a tab registered without a help index.
			return helpMap.ContainsKey(id) ? helpMap[id] : null;
		}

		public void SetCurrentTabCaption(String caption)
		{
			if (tabControl.SelectedTabPage == null)
			{
				return;
			}
			SetTabCaption(tabControl.SelectedTabPage.Tag.ToString(), caption);
		}

		/// <summary>
		/// The menu is rebuilt on each click of the drop-down header button: the two close
		/// commands, a separator, then one item per tab whose Tag holds the page so item_Click can
		/// select it. It opens 8 pixels below the cursor; if the sender is not a Control, the menu
		/// is filled but not shown.
		/// </summary>
		private void tabControl_CustomHeaderButtonClick(object sender, CustomHeaderButtonEventArgs e)
		{
			if (e.Button.Kind != DevExpress.XtraEditors.Controls.ButtonPredefines.DropDown)
			{
				return;
			}
			contextMenu.Items.Clear();
			var itemCloseAll = new ToolStripMenuItem(Resources.BaseTabManagerCloseAll);
			itemCloseAll.Click += itemCloseAll_Click;
			var itemCloseAllExceptCurrent = new ToolStripMenuItem(Resources.BaseTabManagerCloseAllExceptCurrent);
			itemCloseAllExceptCurrent.Click += itemCloseAllExceptCurrent_Click;
			var separator = new ToolStripSeparator();
			contextMenu.Items.Add(itemCloseAll);
			contextMenu.Items.Add(itemCloseAllExceptCurrent);
			contextMenu.Items.Add(separator);
			foreach (var page in tabMap)
			{
				var menuItem = new ToolStripMenuItem(page.Value.Text);
				menuItem.Tag = page.Value;
				menuItem.Click += item_Click;
				contextMenu.Items.Add(menuItem);
			}
			var underCursor = sender as Control;
			if (underCursor == null)
			{
				return;
			}
			var pos = tabControl.PointToClient(Cursor.Position);
			contextMenu.Show(tabControl, pos.X, pos.Y + 8);
		}

		/// <summary>
		/// Chooses the next selection before removing the page. If the closing tab is selected and
		/// the page recorded as selected before it is still present, that page is reselected;
		/// otherwise, if it is not the last page, the next index is selected. For example, with
		/// pages A, B and C, moving from A to C and then closing C returns to A rather than to a
		/// neighbour.
		/// </summary>
		private void DeleteTabWithNoCheck(string id)
		{
			var tab = tabMap[id];
			if (tabControl.SelectedTabPage == tab && prevSelectedPage.ContainsKey(tab) && tabControl.TabPages.Contains(prevSelectedPage[tab]))
			{
				tabControl.SelectedTabPage = prevSelectedPage[tab];
				prevSelectedPage.Remove(tab);
			}
			else if (tabControl.SelectedTabPage == tab && tabControl.SelectedTabPageIndex < tabControl.TabPages.Count - 1)
			{
				// New pages are inserted at index 0, so the next index holds an older tab.
				tabControl.SelectedTabPageIndex += 1;
			}
			tab.PageVisible = false;
			tabControl.TabPages.Remove(tab);
			tabMap.Remove(id);
			controlMap.Remove(id);
			handlersMap.Remove(id);
			helpMap.Remove(id);
			focusHandlersMap.Remove(id);
			lostFocusHandlersMap.Remove(id);
			prevSelectedPage.Remove(tab);
			tab.Dispose();

			// Forces a full collection, waits for finalizers, then collects again so objects
			// released by those finalizers are reclaimed as well.
			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();
		}

		/// <summary>
		/// The default grants every page id; derived managers can override it to refuse pages,
		/// which AddOrSelectPage reports with an error message.
		/// </summary>
		protected virtual bool CheckPermissionForPage(String pageId)
		{
			return true;
		}

		/// <summary>
		/// An id that is already open is just reselected, and its page is added back to the tab
		/// control if it is not Visible. Otherwise permission is checked, the control is created,
		/// and the id is read and checked again before the tab is registered and LoadData runs.
		/// UpdateVisibility runs before LoadData, so the tab control is shown while data loads. If
		/// LoadData returns false, the tab is removed through DeleteTab, so its Closed handler is
		/// still asked.
		/// </summary>
		public void AddOrSelectPage(BaseTabPage page)
		{
			var id = page.GetTabPageId();

			if (id != null && tabMap.ContainsKey(id))
			{
				if (!tabMap[id].Visible)
				{
					tabControl.TabPages.Add(tabMap[id]);
					controlMap[id].Focus();
				}
				tabControl.SelectedTabPage = tabMap[id];
				tabControl.SelectedTabPage.Visible = true;
				return;
			}

			// A null id skips both the existing-tab lookup and this first permission check.
			if (id != null && !CheckPermissionForPage(id))
			{
				GuiUtil.ShowErrorMessage(MainFormInstance.MainForm, Resources.BaseTabManagerNoRightsToViewInformation, Resources.ErrorMessageCaption);
				return;
			}

			var userControl = page.CreateControl();
			if (userControl == null)
			{
				return;
			}

			var name = page.GetTabPageName();
			//после вызова CreateControl тегвызов геттера
			id = page.GetTabPageId();

			if (CheckPermissionForPage(id))
			{
				AddOrSelectPage(userControl, name, id, page.Closed, page.Focused, page.LostFocus, page.TabHelpIndex);
			}
			else
			{
				GuiUtil.ShowErrorMessage(MainFormInstance.MainForm, Resources.BaseTabManagerNoRightsToViewInformation, Resources.ErrorMessageCaption);
				return;
			}

			UpdateVisibility();

			if (!page.LoadData(userControl))
			{
				DeleteTab(id);
				return;
			}
			UpdateVisibility();
		}

		public virtual void AfterTabLoadDate(UserControl control)
		{
		}

		/// <summary>
		/// The shorter overloads pass null for the missing handlers and help index and leave
		/// lostFocusHandlersMap untouched.
		/// </summary>
		public void AddOrSelectPage(UserControl userControl, String name, String id, CloseTabHandler closeTabHandler)
		{
			AddOrSelectPage(userControl, name, id, closeTabHandler, null);
		}

		public void AddOrSelectPage(UserControl userControl, String name, String id, CloseTabHandler closeTabHandler, FocusTabHandler focusTabHandler)
		{
			AddOrSelectPage(userControl, name, id, closeTabHandler, focusTabHandler, null);
		}

		public void AddOrSelectPage(UserControl userControl, String name, String id, CloseTabHandler closeTabHandler, FocusTabHandler focusTabHandler, Action<UserControl> lostFocusHandler, int? helpIndex)
		{
			// Stored before the core overload runs, so for an id that already has a tab this
			// replaces its lost-focus handler even though the core overload only reselects the
			// page.
			lostFocusHandlersMap[id] = lostFocusHandler;
			AddOrSelectPage(userControl, name, id, closeTabHandler, focusTabHandler, helpIndex);
		}

		/// <summary>
		/// A null id or null control adds nothing, and an id already present only reselects its
		/// page, ignoring the new control and handlers. Plugins are injected before the page is
		/// built. All maps are filled before the new page is selected, so OnSelectedTabPageChanged,
		/// reached through SelectedPageChanged, can find the control and focus handler. Ctrl+F4 on
		/// the control closes the current tab through DeleteTab, and FirstVisiblePageIndex scrolls
		/// the header strip to the new tab.
		/// </summary>
		public void AddOrSelectPage(UserControl userControl, String name, String id, CloseTabHandler closeTabHandler, FocusTabHandler focusTabHandler, int? helpIndex)
		{
			if (id == null)
			{
				return;
			}
			if (tabMap.ContainsKey(id))
			{
				tabControl.SelectedTabPage = tabMap[id];
				tabControl.SelectedTabPage.Visible = true;
				return;
			}
			if (userControl == null)
			{
				return;
			}

			var extendableControl = userControl as IExtendableControl;
			if (extendableControl != null)
			{
				PluginManager.Instance.InjectSupportedPlugins(extendableControl);
			}

			tabControl.BeginUpdate();
			var tab = new BrarovoTabPage(tabControl, id, name, userControl);
			tabMap.Add(id, tab);
			controlMap.Add(id, userControl);
			handlersMap.Add(id, closeTabHandler);
			focusHandlersMap.Add(id, focusTabHandler);
			helpMap[id] = helpIndex;

			tabControl.SelectedTabPage = tab;
			ShortcutHelper.SubscribeToShortcut(userControl, Keys.Control | Keys.F4, DeleteCurrentTab);
			AfterAddOrSelectPage(userControl);
			tabControl.EndUpdate();
			tab.Focus();
			userControl.Focus();
			tabControl.FirstVisiblePageIndex = tabControl.SelectedTabPageIndex;
			AfterTabLoadDate(userControl);
		}

		public XtraTabPage GetCurrentTabPage()
		{
			return tabControl.SelectedTabPage;
		}

		public void SelectPageById(string id)
		{
			if (string.IsNullOrEmpty(id))
			{
				return;
			}
			if (tabMap.ContainsKey(id))
			{
				tabControl.SelectedTabPage = tabMap[id];
			}
		}

		public void HideContextMenu()
		{
			if (contextMenu != null)
			{
				contextMenu.Hide();
			}
		}

		protected virtual void AfterAddOrSelectPage(UserControl control)
		{
		}

		/// <summary>
		/// Shows the tab control while it has pages; with none, it focuses the main form and hides
		/// the control. updatingVisibility stays true during the change, which UpdatetingVisibility
		/// exposes to code reacting to it. The event is raised only when Visible actually changed,
		/// for example from hidden to shown on the first tab.
		/// </summary>
		private void UpdateVisibility()
		{
			var lastVisibleState = tabControl.Visible;
			updatingVisibility = true;
			if (tabControl.TabPages.Count > 0)
			{
				tabControl.Visible = true;
			}
			else
			{
				if (MainFormInstance.MainForm != null)
				{
					MainFormInstance.MainForm.Focus();
				}
				tabControl.Visible = false;
			}
			updatingVisibility = false;
			if (lastVisibleState != tabControl.Visible && visibilityUpdated != null)
			{
				visibilityUpdated();
			}
		}

		private void AfterInitInternal()
		{
			AfterInit();
		}

		protected virtual void AfterInit()
		{
		}

		protected virtual void SelectedPageChanged(UserControl control)
		{
		}

		/// <summary>
		/// Ignores a null page and reselection of the same page.
		/// </summary>
		private void tabControl_SelectedPageChanged(object sender, TabPageChangedEventArgs e)
		{
			if (e.Page == null || e.Page == e.PrevPage)
			{
				return;
			}
			OnSelectedTabPageChanged(e.PrevPage, e.Page, false);
		}

		/// <summary>
		/// Records prevPage as the page selected before page, overwriting any earlier entry. A page
		/// without a registered control stops after that record. Otherwise the SelectedPageChanged
		/// hook runs, then the previous page's lost-focus handler, then the new page's focus
		/// handler with the closing flag, and finally the control gets focus.
		/// </summary>
		private void OnSelectedTabPageChanged([CanBeNull]XtraTabPage prevPage, [NotNull]XtraTabPage page, bool closing)
		{
			prevSelectedPage[page] = prevPage;
			var control = GetControlById(((Control)page).Tag as string);
			if (control == null)
			{
				return;
			}
			SelectedPageChanged(control);
			if (prevPage != null && lostFocusHandlersMap.ContainsKey((string)prevPage.Tag) && lostFocusHandlersMap[(string)prevPage.Tag] != null)
			{
				var tempControl = GetControlById(prevPage.Tag as string);
				if (tempControl != null)
				{
					lostFocusHandlersMap[prevPage.Tag as string](tempControl);
				}
			}
			if (focusHandlersMap.ContainsKey((string)page.Tag) && focusHandlersMap[(string)page.Tag] != null)
			{
				focusHandlersMap[(string)page.Tag](control, closing);
			}
			control.Focus();
		}

		private void tabControl_MouseLeave(object sender, EventArgs e)
		{
			tabControl.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Shows a hand cursor only over the headers of pages that are not selected.
		/// </summary>
		private void tabControl_MouseMove(object sender, MouseEventArgs e)
		{
			var info = tabControl.CalcHitInfo(e.Location);
			if (info.HitTest != XtraTabHitTest.PageHeader || info.Page == tabControl.SelectedTabPage)
			{
				tabControl.Cursor = Cursors.Default;
				return;
			}
			tabControl.Cursor = Cursors.Hand;
		}

		/// <summary>
		/// A middle click on a header closes that tab through DeleteTab, so its close handler is
		/// asked.
		/// </summary>
		private void tabControl_MouseDown(object sender, MouseEventArgs e)
		{
			var info = tabControl.CalcHitInfo(e.Location);
			if (info.HitTest == XtraTabHitTest.PageHeader && e.Button == MouseButtons.Middle)
			{
				DeleteTab((string)info.Page.Tag);
			}
		}

		private void MainForm_Deactivate(object sender, EventArgs e)
		{
			contextMenu.Close();
		}

		/// <summary>
		/// Iterates over a copy because DeleteTab removes entries from tabMap; a tab whose handler
		/// refuses stays open.
		/// </summary>
		private void itemCloseAll_Click(object sender, EventArgs e)
		{
			if (tabControl.SelectedTabPage == null)
			{
				return;
			}
			var allTabIds = new List<string>(tabMap.Keys);
			foreach (var id in allTabIds)
			{
				DeleteTab(id);
			}
		}

		/// <summary>
		/// Finds the id of the selected page by comparing pages, then closes every other tab
		/// through DeleteTab, so each close handler can still refuse.
		/// </summary>
		private void itemCloseAllExceptCurrent_Click(object sender, EventArgs e)
		{
			if (tabControl.SelectedTabPage == null)
			{
				return;
			}
			var currentTabPage = (BrarovoTabPage)tabControl.SelectedTabPage;
			var currentTabPageId = "";
			foreach (var page in tabMap)
			{
				if (page.Value.Equals(currentTabPage))
				{
					currentTabPageId = page.Key;
					break;
				}
			}

			var allTabIds = new List<string>(tabMap.Keys);
			foreach (var id in allTabIds)
			{
				if (!id.Equals(currentTabPageId))
				{
					DeleteTab(id);
				}
			}
		}

		private void item_Click(object sender, EventArgs e)
		{
			if (!(sender is ToolStripMenuItem))
			{
				return;
			}
			// The Tag was set to the page when the menu was built.
			tabControl.SelectedTabPage = ((ToolStripMenuItem)sender).Tag as XtraTabPage;
		}

		/// <summary>
		/// Raised by UpdateVisibility only when the tab control's Visible value changes.
		/// </summary>
		public event VisibilityUpdated VisibilityUpdatedEvent
		{
			add
			{
				VisibilityUpdated oldHandler, temp;
				// Lock-free add and remove: retried until no other thread changed visibilityUpdated between
				// reading it and swapping in the combined delegate.
				do
				{
					oldHandler = visibilityUpdated;
					temp = (VisibilityUpdated)Delegate.Combine(oldHandler, value);
				} while (Interlocked.CompareExchange(ref visibilityUpdated, temp, oldHandler) != oldHandler);
			}
			remove
			{
				VisibilityUpdated oldHandler, temp;
				do
				{
					oldHandler = visibilityUpdated;
					temp = (VisibilityUpdated)Delegate.Remove(oldHandler, value);
				} while (Interlocked.CompareExchange(ref visibilityUpdated, temp, oldHandler) != oldHandler);
			}
		}
	}
}
