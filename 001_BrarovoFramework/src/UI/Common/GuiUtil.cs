/*
 * Shared message boxes: error and warning boxes with only an OK button, modal to an owner, with
 * captions from project resources when none is given.
 */
using System.Windows.Forms;

namespace Brarovo.Framework.UI.Common
{
	/// <summary>
	/// Общие действия интерфейса.
	/// </summary>
	public static class GuiUtil
	{
		/// <summary>
		/// Можно ли закрыть страницу с этим элементом управления.
		/// </summary>
		public static bool CheckForClose(UserControl control)
		{
			// Returns true for any control, so closing is never refused here.
			return true;
		}

		public static void ShowErrorMessage(IWin32Window owner, string text, string caption)
		{
			MessageBox.Show(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public static void ShowErrorMessage(Control owner, string text)
		{
			ShowErrorMessage(owner, text, Properties.Resources.ErrorMessageCaption);
		}

		public static void ShowWarningMessage(Control owner, string text)
		{
			MessageBox.Show(owner, text, Properties.Resources.WarningMessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}
	}
}
