/*
 * Draws check box glyphs into new bitmaps, for places that need a check box as an image; the
 * caller owns the returned bitmap.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Brarovo.Framework.UI.Common
{
	public static class DrawUtil
	{
		/// <summary>
		/// Рисует флажок: отмеченный, снятый или (null) неопределённый.
		/// </summary>
		public static Image DrawCheckBox(Size size, bool? isChecked)
		{
			var image = new Bitmap(size.Width, size.Height);
			using (var graphics = Graphics.FromImage(image))
			{
				// Leaves a one-pixel margin on each side; a 16x16 size gives a 14x14 box at (1,1).
				var bounds = new Rectangle(1, 1, size.Width - 2, size.Height - 2);
				if (isChecked == null)
				{
					ControlPaint.DrawMixedCheckBox(graphics, bounds, ButtonState.Checked);
				}
				else
				{
					ControlPaint.DrawCheckBox(graphics, bounds, isChecked.Value ? ButtonState.Checked : ButtonState.Normal);
				}
			}
			return image;
		}
	}
}
