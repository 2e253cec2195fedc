/*
 * A DevExpress tab page that inserts itself at the front of its parent's pages and stores the tab
 * id in Tag. It hosts the user control so that it fills the page, wrapped in a captioned
 * GroupControl unless the control opts out through IExtendedBrarovoTabPageControl. Setting Text
 * updates both the tab header and, when present, the group caption, so both always show the same
 * name.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using Brarovo.Framework.Common;

namespace Brarovo.Framework.UI.Common
{
	public sealed class BrarovoTabPage : XtraTabPage
	{
		private readonly GroupControl group;
		private readonly Control userControl;
		/// <summary>
		/// One font instance is shared by the group captions of every page.
		/// </summary>
		private static readonly Font captionFont = new Font("Tahoma", 16);

		internal BrarovoTabPage(XtraTabControl parent, String id, String name, Control userControl)
		{
			if (userControl == null)
			{
				// A null control is rejected before the page is inserted into the parent.
				throw new BrarovoException("User control must be defined");
			}
			this.userControl = userControl;
			Tag = id;
			// Index 0 puts the newest tab first in the header strip.
			parent.TabPages.Insert(0, this);

			var tabWithGroup = true;
			var extendedTab = userControl as IExtendedBrarovoTabPageControl;
			if (extendedTab != null)
			{
				// Controls that implement IExtendedBrarovoTabPageControl may opt out of the
				// caption group and fill the page directly.
				tabWithGroup = !extendedTab.TabWithoutGroup;
			}
			userControl.Dock = DockStyle.Fill;
			if (tabWithGroup)
			{
				group = new GroupControl {Dock = DockStyle.Fill};
				group.AppearanceCaption.Font = captionFont;
				group.AppearanceCaption.TextOptions.Trimming = Trimming.EllipsisWord;
				group.ShowCaption = true;
				Controls.Add(group);
				group.Controls.Add(userControl);
			}
			else
			{
				Controls.Add(userControl);
			}

			Text = name;
			ShowCloseButton = DefaultBoolean.True;
		}

		[Localizable(true)]
		public override String Text
		{
			get { return base.Text; }
			set
			{
				base.Text = value;
				if (group != null)
					group.Text = value;
			}
		}

		public Control UserControl
		{
			get { return userControl; }
		}
	}
}
