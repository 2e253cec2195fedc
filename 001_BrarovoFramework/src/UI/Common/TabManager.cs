using DevExpress.XtraTab;

namespace Brarovo.Framework.UI.Common
{
	/// <summary>
	/// Менеджер вкладок главного окна; приложение создаёт его один раз.
	/// </summary>
	public class TabManager : BaseTabManager
	{
		public static TabManager INSTANCE { get; private set; }

		public TabManager(XtraTabControl tabControl) : base(tabControl)
		{
			INSTANCE = this;
		}
	}
}
