/*
 * Describes one kind of tab for BaseTabManager.AddOrSelectPage. The manager checks GetTabPageId
 * and calls CreateControl. It passes Closed, Focused and LostFocus as the tab's handlers and
 * TabHelpIndex as its help index. It then calls LoadData and removes the tab if that returns
 * false.
 */
using System;
using System.Windows.Forms;
using Brarovo.Framework.Common;

namespace Brarovo.Framework.UI.Common
{
	public abstract class BaseTabPage
	{
		protected String tabBaseName = string.Empty;
		protected int? tabHelpIndex = null;

		protected BaseTabPage(String baseTabName)
		{
			tabBaseName = baseTabName;
		}

		protected BaseTabPage(String tabBaseName, int? tabHelpIndex)
		{
			this.tabBaseName = tabBaseName;
			this.tabHelpIndex = tabHelpIndex;
		}

		public virtual String GetTabPageName()
		{
			return tabBaseName;
		}

		public virtual String GetTabPageHelpId()
		{
			return "";
		}

		public abstract UserControl CreateControl();

		public virtual bool LoadData(UserControl control)
		{
			return true;
		}

		public virtual void Focused(UserControl control, bool closing)
		{
		}

		public virtual void LostFocus(UserControl control)
		{
		}

		public virtual bool Closed(UserControl control)
		{
			return GuiUtil.CheckForClose(control);
		}

		/// <summary>
		/// Read both before and after CreateControl, so an implementation may return an id that
		/// only exists once the control has been created.
		/// </summary>
		public abstract String GetTabPageId();

		// ReSharper disable InconsistentNaming
		public String TabBaseName
		{
			get { return tabBaseName; }
		}

		public int? TabHelpIndex
		{
			get { return tabHelpIndex; }
		}
	}
}
