using System;
using System.Reactive.Disposables;
using System.Windows.Forms;

namespace Brarovo.Framework.GuiCommon.Controls
{
	public static class ControlExtensions
	{
		/// <summary>
		/// Приостанавливает раскладку элемента управления до освобождения результата.
		/// </summary>
		public static IDisposable WithoutLayout(this Control control)
		{
			control.SuspendLayout();
			return Disposable.Create(() => control.ResumeLayout());
		}
	}
}
