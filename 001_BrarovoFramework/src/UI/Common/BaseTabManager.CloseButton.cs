using System;
using DevExpress.XtraTab.ViewInfo;

namespace Brarovo.Framework.UI.Common
{
	public partial class BaseTabManager
	{
		private void tabControl_CloseButtonClick(object sender, EventArgs e)
		{
			// The page's close handler is asked first, as for a middle click.
			var page = (e as ClosePageButtonEventArgs)?.Page ?? tabControl.SelectedTabPage;
			if (page != null)
			{
				DeleteTab((string)page.Tag);
			}
		}
	}
}
