/*
 * Shifts its child vertically so that the child's drawn content, such as text glyphs, is centered
 * within the child's height rather than placed by the child's layout box.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Brarovo.Framework.WpfCommon.Controls.Decorators
{
    public class CenteredTextDecorator : Decorator
    {
        #region Overrides of Decorator

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            var fe = Child as FrameworkElement;
            if (fe == null)
            {
                return base.ArrangeOverride(arrangeSize);
            }

            // Example: ActualHeight 20 and content bounds 6..16 leave 6 above and 4 below, so
            // vCenter is 5 and the child moves up by 1, putting the content at 5..15. When there
            // is no content, the first arrangement stays.
            fe.Arrange(new Rect(arrangeSize));
            Rect bounds = VisualTreeHelper.GetContentBounds(fe);
            if (bounds != Rect.Empty)
            {
                double textTop = bounds.Top;
                double textBottom = fe.ActualHeight - bounds.Bottom;
                double vCenter = (textTop + textBottom) / 2;
                fe.Arrange(new Rect(new Point(0, vCenter - textTop), arrangeSize));
            }
            
            return arrangeSize;
        }

        #endregion
    }
}
