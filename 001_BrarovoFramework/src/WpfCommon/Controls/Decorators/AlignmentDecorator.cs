/*
 * Lets a child sit at the left, right, top, bottom or center of its slot instead of being
 * stretched. Arrange runs in two passes: the child is first arranged over the whole slot so its
 * actual size is known, then arranged again at that size, offset by GetX and GetY.
 */
using System.Windows;
using System.Windows.Controls;

namespace Brarovo.Framework.WpfCommon.Controls.Decorators
{
    public class AlignmentDecorator : Decorator
    {
        #region Константы

        /// <summary>
        /// Both alignments default to Stretch and invalidate only arrange, since they change where
        /// the child is placed, not the measured size.
        /// </summary>
        public static DependencyProperty VerticalContentAlignmentProperty = DependencyProperty.Register(
            "VerticalContentAlignment",
            typeof(VerticalAlignment),
            typeof(AlignmentDecorator),
            new FrameworkPropertyMetadata(VerticalAlignment.Stretch, FrameworkPropertyMetadataOptions.AffectsArrange));

        public static DependencyProperty HorizontalContentAlignmentProperty = DependencyProperty.Register(
            "HorizontalContentAlignment",
            typeof(HorizontalAlignment),
            typeof(AlignmentDecorator),
            new FrameworkPropertyMetadata(HorizontalAlignment.Stretch, FrameworkPropertyMetadataOptions.AffectsArrange));

        #endregion

        #region Свойства

        public HorizontalAlignment HorizontalContentAlignment
        {
            get
            {
                return (HorizontalAlignment)GetValue(HorizontalContentAlignmentProperty);
            }
            set
            {
                SetValue(HorizontalContentAlignmentProperty, value);
            }
        }

        public VerticalAlignment VerticalContentAlignment
        {
            get
            {
                return (VerticalAlignment)GetValue(VerticalContentAlignmentProperty);
            }
            set
            {
                SetValue(VerticalContentAlignmentProperty, value);
            }
        }

        #endregion

        #region Overrides of Decorator

        /// <summary>
        /// Keeps the base arrangement when there is no child or both axes are Stretch. Example: a
        /// 200x100 slot, a 50x20 child with no margin, Center and Bottom give x = (200-50)/2 = 75
        /// and y = 100-20 = 80.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            if (Child == null || (VerticalContentAlignment == VerticalAlignment.Stretch && HorizontalContentAlignment == HorizontalAlignment.Stretch))
            {
                return base.ArrangeOverride(arrangeSize);
            }

            // This first pass over the full slot is needed before the child's ActualWidth and
            // ActualHeight reflect the current arrangement.
            Child.Arrange(new Rect(0.0, 0.0, arrangeSize.Width, arrangeSize.Height));

            Size arrangedSize = GetArrangedSize(Child);
            // A child that already fills both dimensions needs no second pass.
            if (arrangedSize.Height >= arrangeSize.Height && arrangedSize.Width >= arrangeSize.Width)
            {
                return arrangeSize;
            }

            double x = GetX(HorizontalContentAlignment, arrangedSize.Width, arrangeSize.Width);
            double y = GetY(VerticalContentAlignment, arrangedSize.Height, arrangeSize.Height);

            // The size passed includes the margin, so the child keeps its margin inside the new
            // rect.
            Child.Arrange(new Rect(x, y, arrangedSize.Width, arrangedSize.Height));
            return arrangeSize;
        }

        /// <summary>
        /// A child that is not a FrameworkElement has no ActualWidth or ActualHeight. The
        /// decorator's own RenderSize is used for it instead. The child's margin is part of the
        /// space it is arranged in.
        /// </summary>
        private Size GetArrangedSize(UIElement child)
        {
            var fe = child as FrameworkElement;
            if (fe != null)
            {
                return new Size(fe.ActualWidth + fe.Margin.Left + fe.Margin.Right, fe.ActualHeight + fe.Margin.Top + fe.Margin.Bottom);
            }

            return RenderSize;
        }

        /// <summary>
        /// Top, or a child at least as tall as the slot, gives 0; Bottom gives the whole spare
        /// height; Center and Stretch both give half of it, so an axis left at Stretch is centered
        /// whenever the other axis is not Stretch.
        /// </summary>
        private static double GetY(VerticalAlignment verticalContentAlignment, double desiredHeight, double arrangeHeight)
        {
            if (verticalContentAlignment == VerticalAlignment.Top || desiredHeight >= arrangeHeight)
            {
                return 0.0;
            }

            double diff = arrangeHeight - desiredHeight;
            return verticalContentAlignment == VerticalAlignment.Bottom ? diff : diff / 2.0;
        }

        /// <summary>
        /// The same rule applies across: Left or a child that is too wide gives 0, Right gives the
        /// whole spare width, and Center and Stretch give half.
        /// </summary>
        private static double GetX(HorizontalAlignment horizontalContentAlignment, double desiredWidth, double arrangeWidth)
        {
            if (horizontalContentAlignment == HorizontalAlignment.Left || desiredWidth >= arrangeWidth)
            {
                return 0.0;
            }

            double diff = arrangeWidth - desiredWidth;
            return horizontalContentAlignment == HorizontalAlignment.Right ? diff : diff / 2.0;
        }

        #endregion
    }
}
