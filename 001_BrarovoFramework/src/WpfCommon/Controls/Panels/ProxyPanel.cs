/*
 * Lets a panel act as the IScrollInfo for a ScrollViewer by passing every scrolling call to one
 * child marked with the attached IsChildScrollInfo property, and lays the remaining children over
 * that child's scrolled content. Marking a child, or adding one already marked, runs
 * IsChildScrollInfoChanged. That method replaces the shared childScrollInfo, passes on the stored
 * scroll owner and subscribes to the ItemContainerGenerator of the ItemsControl that hosts the
 * child, when the child is a Panel. Each scrolling call forwards to childScrollInfo and then
 * invalidates arrange, so ArrangeOverride moves the other children by the child's new offsets.
 * With no marked child, a NullScrollInfo reports zeros and ignores every call.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using JetBrains.Annotations;
using Brarovo.Framework.Common;

namespace Brarovo.Framework.WpfCommon.Controls.Panels
{
    /// <summary>
    /// Панель, реализующая IScrollInfo.
    /// </summary>
    public sealed class ProxyPanel : Panel, IScrollInfo
    {
        /// <summary>
        /// Attached flag, false by default, registered with IsChildScrollInfoChanged as its change
        /// handler; setting it to true on a direct child makes that child the panel's scroll
        /// target.
        /// </summary>
        public static readonly DependencyProperty IsChildScrollInfoProperty =
            DependencyProperty.RegisterAttached("IsChildScrollInfo", typeof (bool), typeof (ProxyPanel),
                                                new HandleChangesPropertyMetadata(false, IsChildScrollInfoChanged));

        /// <summary>
        /// Never null: it starts as a NullScrollInfo and falls back to a new one when the marked
        /// child is unmarked, so the forwarding members need no null checks.
        /// </summary>
        private IScrollInfo childScrollInfo = new NullScrollInfo();

        /// <summary>
        /// The scroll owner, kept so that a child marked later gets it too.
        /// </summary>
        private ScrollViewer scrollOwner;

        private static void IsChildScrollInfoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The marked element must be a direct visual child of a ProxyPanel, or this cast
            // fails. A child not yet added to a panel is taken up when it is added.
            ProxyPanel proxyPanel = GetParentProxyPanel(d);
            // A marked element that has no visual parent yet is skipped here and is handled later
            // by OnVisualChildrenChanged.
            if (proxyPanel == null)
            {
                return;
            }
            if ((bool) e.OldValue)
            {
                // Unsubscribing comes before childScrollInfo is replaced, because the generator is
                // found through ChildPanel, which reads childScrollInfo; after the swap the lookup
                // would return null and the old handler would stay attached.
                proxyPanel.UnsubscribeGenerator();
                proxyPanel.childScrollInfo = new NullScrollInfo();
                proxyPanel.InvalidateMeasure();
            }
            if ((bool) e.NewValue)
            {
                // Assigned before SubscribeGenerator for the same reason, since the generator is
                // looked up from the new child. The cast throws if the marked element does not
                // implement IScrollInfo.
                proxyPanel.childScrollInfo = (IScrollInfo) d;
                if (proxyPanel.scrollOwner != null)
                {
                    // A ScrollViewer may have set the owner before any child was marked; keeping
                    // it in scrollOwner lets the new child still learn which viewer to notify.
                    proxyPanel.childScrollInfo.ScrollOwner = proxyPanel.scrollOwner;
                }
                proxyPanel.SubscribeGenerator();
                proxyPanel.InvalidateMeasure();
            }
        }

        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
            // A child marked before it was added is taken up now.
            if (visualAdded != null && (bool) visualAdded.GetValue(IsChildScrollInfoProperty))
            {
                // These arguments go from false to true, so only the marking branch runs, just as
                // if the flag had been set after the child was added.
                IsChildScrollInfoChanged(visualAdded, new DependencyPropertyChangedEventArgs(IsChildScrollInfoProperty, false, true));
            }
        }

        private void SubscribeGenerator()
        {
            var generator = GetItemContainerGeneratorForPanel();
            if (generator != null)
            {
                generator.ItemsChanged += ItemContainerGeneratorItemsChanged;
            }
        }

        private void UnsubscribeGenerator()
        {
            var generator = GetItemContainerGeneratorForPanel();
            if (generator != null)
            {
                generator.ItemsChanged -= ItemContainerGeneratorItemsChanged;
            }
        }

        /// <summary>
        /// Возвращает генератор панели ProxyPanel.
        /// </summary>
        [CanBeNull]
        private ItemContainerGenerator GetItemContainerGeneratorForPanel()
        {
            if (ChildPanel == null)
            {
                return null;
            }
            // GetItemsOwner returns the ItemsControl only when ChildPanel is its items host;
            // otherwise there is no generator to follow and null is returned.
            var parent = ItemsControl.GetItemsOwner(ChildPanel);
            if (parent != null)
            {
                return parent.ItemContainerGenerator;
            }
            return null;
        }

        private void ItemContainerGeneratorItemsChanged(object sender, ItemsChangedEventArgs args)
        {
            // Add and Remove change the child's offsets or extent, so only arrange is redone to
            // reposition the other children; Reset can change anything and triggers a full
            // measure. Move and Replace are ignored.
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Remove:
                    InvalidateArrange();
                    break;
                case NotifyCollectionChangedAction.Reset:
                    InvalidateMeasure();
                    break;
            }
        }

        private static ProxyPanel GetParentProxyPanel(DependencyObject d)
        {
            // A null parent casts to null, which the caller treats as a child not yet added.
            return (ProxyPanel) VisualTreeHelper.GetParent(d);
        }

        public static bool GetIsChildScrollInfo([NotNull] IScrollInfo element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            // The element must also be a DependencyObject; an IScrollInfo that is not one makes
            // this cast throw InvalidCastException.
            return (bool) ((DependencyObject) element).GetValue(IsChildScrollInfoProperty);
        }

        public static void SetIsChildScrollInfo([NotNull] IScrollInfo element, bool value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            ((DependencyObject) element).SetValue(IsChildScrollInfoProperty, value);
        }

        /// <summary>
        /// Every child gets the full available size, and the panel reports that whole size as its
        /// own; along an infinite axis it reports the largest size its children want.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            var desiredSize = new Size();
            foreach (var child in InternalChildren.OfType<FrameworkElement>())
            {
                child.Measure(availableSize);
                desiredSize.Width = Math.Max(desiredSize.Width, child.DesiredSize.Width);
                desiredSize.Height = Math.Max(desiredSize.Height, child.DesiredSize.Height);
            }
            // Example: available 300 by infinity, with children wanting 200 by 800 and 250 by 400,
            // gives 300 by 800.
            return new Size(
                double.IsInfinity(availableSize.Width) ? desiredSize.Width : availableSize.Width,
                double.IsInfinity(availableSize.Height) ? desiredSize.Height : availableSize.Height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The marked child, if any, fills the panel and handles its own scrolling.
            (childScrollInfo as UIElement)?.Arrange(new Rect(new Point(0, 0), finalSize));
            // The other children are laid over the child's whole extent, shifted back by its
            // offsets. Offsets 30 and 100 with an extent of 500 by 2000 give the rect (-30, -100,
            // 500, 2000), so they scroll with the content; with NullScrollInfo the rect is empty
            // at the origin.
            var offsetRect = new Rect(
                -childScrollInfo.HorizontalOffset,
                -childScrollInfo.VerticalOffset,
                childScrollInfo.ExtentWidth,
                childScrollInfo.ExtentHeight);
            // The marked child is left out because it was already arranged to the panel's own size
            // above.
            foreach (var child in InternalChildren.OfType<FrameworkElement>().Where(fe => fe != childScrollInfo))
            {
                child.Arrange(offsetRect);
            }
            return finalSize;
        }

        /// <summary>
        /// IScrollInfo-панель, задействованная для прокрутки.
        /// </summary>
        private Panel ChildPanel
        {
            // Null when no child is marked or the marked child is not a Panel, which leaves
            // GetItemContainerGeneratorForPanel with nothing to subscribe to.
            get { return childScrollInfo as Panel; }
        }

        #region Реализация IScrollInfo

        /// <summary>
        /// Every scrolling member below follows this pattern: the marked child changes its own
        /// offset, then arrange is invalidated so ArrangeOverride moves the other children to
        /// match.
        /// </summary>
        public void LineUp()
        {
            childScrollInfo.LineUp();
            InvalidateArrange();
        }

        public void LineDown()
        {
            childScrollInfo.LineDown();
            InvalidateArrange();
        }

        public void LineLeft()
        {
            childScrollInfo.LineLeft();
            InvalidateArrange();
        }

        public void LineRight()
        {
            childScrollInfo.LineRight();
            InvalidateArrange();
        }

        public void PageUp()
        {
            childScrollInfo.PageUp();
            InvalidateArrange();
        }

        public void PageDown()
        {
            childScrollInfo.PageDown();
            InvalidateArrange();
        }

        public void PageLeft()
        {
            childScrollInfo.PageLeft();
            InvalidateArrange();
        }

        public void PageRight()
        {
            childScrollInfo.PageRight();
            InvalidateArrange();
        }

        public void MouseWheelUp()
        {
            childScrollInfo.MouseWheelUp();
            InvalidateArrange();
        }

        public void MouseWheelDown()
        {
            childScrollInfo.MouseWheelDown();
            InvalidateArrange();
        }

        public void MouseWheelLeft()
        {
            childScrollInfo.MouseWheelLeft();
            InvalidateArrange();
        }

        public void MouseWheelRight()
        {
            childScrollInfo.MouseWheelRight();
            InvalidateArrange();
        }

        public void SetHorizontalOffset(double offset)
        {
            childScrollInfo.SetHorizontalOffset(offset);
            InvalidateArrange();
        }

        public void SetVerticalOffset(double offset)
        {
            childScrollInfo.SetVerticalOffset(offset);
            InvalidateArrange();
        }

        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            // The child's rectangle is returned after arrange is queued; with NullScrollInfo it is
            // Rect.Empty.
            var result = childScrollInfo.MakeVisible(visual, rectangle);
            InvalidateArrange();
            return result;
        }

        /// <summary>
        /// These flags, and the sizes and offsets below, are read from or written to the marked
        /// child only; nothing is stored on the panel.
        /// </summary>
        public bool CanVerticallyScroll
        {
            get { return childScrollInfo.CanVerticallyScroll; }
            set { childScrollInfo.CanVerticallyScroll = value; }
        }

        public bool CanHorizontallyScroll
        {
            get { return childScrollInfo.CanHorizontallyScroll; }
            set { childScrollInfo.CanHorizontallyScroll = value; }
        }

        public double ExtentWidth
        {
            get { return childScrollInfo.ExtentWidth; }
        }

        public double ExtentHeight
        {
            get { return childScrollInfo.ExtentHeight; }
        }

        public double ViewportWidth
        {
            get { return childScrollInfo.ViewportWidth; }
        }

        public double ViewportHeight
        {
            get { return childScrollInfo.ViewportHeight; }
        }

        public double HorizontalOffset
        {
            get { return childScrollInfo.HorizontalOffset; }
        }

        public double VerticalOffset
        {
            get { return childScrollInfo.VerticalOffset; }
        }

        public ScrollViewer ScrollOwner
        {
            // Read from the child, so with no marked child this is null even after a ScrollViewer
            // has set it.
            get { return childScrollInfo.ScrollOwner; }
            set
            {
                // The owner is kept for a child marked later.
                scrollOwner = value;
                childScrollInfo.ScrollOwner = value;
                // A new owner can change the child's viewport, so the whole panel is measured
                // again.
                InvalidateMeasure();
            }
        }

        /// <summary>
        /// Used whenever no child is marked: each action does nothing, each size and offset is 0,
        /// MakeVisible returns Rect.Empty and setters are ignored. It is neither a UIElement nor a
        /// Panel, so ArrangeOverride and ChildPanel pass over it.
        /// </summary>
        private sealed class NullScrollInfo : IScrollInfo
        {
            public void LineUp()
            {
            }

            public void LineDown()
            {
            }

            public void LineLeft()
            {
            }

            public void LineRight()
            {
            }

            public void PageUp()
            {
            }

            public void PageDown()
            {
            }

            public void PageLeft()
            {
            }

            public void PageRight()
            {
            }

            public void MouseWheelUp()
            {
            }

            public void MouseWheelDown()
            {
            }

            public void MouseWheelLeft()
            {
            }

            public void MouseWheelRight()
            {
            }

            public void SetHorizontalOffset(double offset)
            {
            }

            public void SetVerticalOffset(double offset)
            {
            }

            public Rect MakeVisible(Visual visual, Rect rectangle)
            {
                return Rect.Empty;
            }

            public bool CanVerticallyScroll
            {
                get { return false; }
                set { }
            }

            public bool CanHorizontallyScroll
            {
                get { return false; }
                set { }
            }

            public double ExtentWidth
            {
                get { return 0; }
            }

            public double ExtentHeight
            {
                get { return 0; }
            }

            public double ViewportWidth
            {
                get { return 0; }
            }

            public double ViewportHeight
            {
                get { return 0; }
            }

            public double HorizontalOffset
            {
                get { return 0; }
            }

            public double VerticalOffset
            {
                get { return 0; }
            }

            public ScrollViewer ScrollOwner
            {
                get { return null; }
                set { }
            }
        }

        #endregion
    }
}
