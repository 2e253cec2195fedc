using System.Windows.Forms;

namespace Brarovo.Framework.UI.Common
{
	public static class ShortcutHelper
	{
		/// <summary>
		/// Вызывает действие, когда сочетание клавиш нажато в элементе управления или в любом его
		/// дочернем элементе.
		/// </summary>
		public static void SubscribeToShortcut(Control control, Keys keys, ShortcutActionDelegate action)
		{
			control.KeyDown += (sender, e) =>
			{
				if (e.KeyData == keys)
				{
					e.Handled = true;
					action();
				}
			};
			control.ControlAdded += (sender, e) => SubscribeToShortcut(e.Control, keys, action);
			foreach (Control child in control.Controls)
			{
				SubscribeToShortcut(child, keys, action);
			}
		}
	}
}
