/*
 * Asks for all the space it is offered, capped by the child's MaxWidth and MaxHeight, and uses the
 * child's desired size only on an axis with no bound.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Brarovo.Framework.WpfCommon.Controls.Decorators
{
    public class FillDecorator : Decorator
    {
        #region Overrides of Decorator

        protected override Size MeasureOverride(Size constraint)
        {
            var fe = Child as FrameworkElement;
            Size baseMeasure = base.MeasureOverride(constraint);
            if (fe == null)
            {
                return baseMeasure;
            }

            // Example: a constraint width of 300, a desired child width of 80 and a MaxWidth of
            // 150 give min(300, max(80, 150)) = 150. With no MaxWidth the width stays 300, and
            // with an infinite constraint and no MaxWidth it becomes 80.
            if (fe.MaxWidth != double.PositiveInfinity)
            {
                constraint.Width = Math.Min(constraint.Width, Math.Max(baseMeasure.Width, fe.MaxWidth));
            }

            if (fe.MaxHeight != double.PositiveInfinity)
            {
                constraint.Height = Math.Min(constraint.Height, Math.Max(baseMeasure.Height, fe.MaxHeight));
            }

            if (constraint.Width == double.PositiveInfinity)
            {
                constraint.Width = baseMeasure.Width;
            }

            if (constraint.Height == double.PositiveInfinity)
            {
                constraint.Height = baseMeasure.Height;
            }

            return constraint;
        }

        #endregion
    }
}
