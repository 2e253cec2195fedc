using System.Windows.Forms;

namespace Brarovo.Framework.UI.Common
{
	/// <summary>
	/// Главное окно приложения; приложение задаёт его при запуске.
	/// </summary>
	public static class MainFormInstance
	{
		public static Form MainForm { get; set; }
	}
}
