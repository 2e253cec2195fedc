/*
 * Relays a data context down a chain of hooks. Each instance binds its own DataContext with a
 * one-way binding that has no path. While IsSynchronizedWithCurrentItem is set, it swaps a value
 * that has a default collection view for that view's current item. It then pushes each new value
 * into the hook named by HookFor, so a hook A with HookFor = B keeps B's DataContext equal to A's
 * coerced value.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Animation;

namespace Brarovo.Framework.WpfCommon.MarkupExtensions
{
    public class DataContextHook : Animatable
    {
        #region Public fields

        public bool IsSynchronizedWithCurrentItem
        {
            get;
            set;
        }

        /// <summary>
        /// Reuses FrameworkElement's DataContext identifier; the change callback forwards values
        /// along HookFor and the coerce callback may replace a collection with its current item.
        /// </summary>
        public static readonly DependencyProperty DataContextProperty = FrameworkElement.DataContextProperty.AddOwner(typeof(DataContextHook), new PropertyMetadata(null, OnDataContextChanged, OnDataContextCoerce));
        public static readonly DependencyProperty HookForProperty = DependencyProperty.Register("HookFor",
                                                                                                typeof(DataContextHook),
                                                                                                typeof(DataContextHook),
                                                                                                new PropertyMetadata(null, OnHookForChanged));

        #endregion

        #region Constructors

        public DataContextHook()
        {
            // With no Source or Path the binding yields the data context the hook itself receives,
            // not a property of it; the flag starts true, so coercion selects current items unless
            // it is turned off.
            BindingOperations.SetBinding(this, DataContextProperty, new Binding { Mode = BindingMode.OneWay });
            IsSynchronizedWithCurrentItem = true;
        }

        #endregion

        #region Public properties
        public DataContextHook HookFor
        {
            get { return (DataContextHook)GetValue(HookForProperty); }
            set { SetValue(HookForProperty, value); }
        }

        public object DataContext
        {
            get { return GetValue(DataContextProperty); }
            set { SetValue(DataContextProperty, value); }
        }

        #endregion

        #region Private methods

        private static void OnHookForChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DataContextHook source = d as DataContextHook;
            if (source == null)
            {
                return;
            }
            DataContextHook oldHook = e.OldValue as DataContextHook;
            DataContextHook newHook = e.NewValue as DataContextHook;

            // Reassigning the same hook does nothing; otherwise the old target loses its local
            // DataContext value and the new one gets the current value at once, without waiting
            // for the next change.
            if (oldHook == newHook)
            {
                return;
            }
            if (oldHook != null)
            {
                oldHook.ClearValue(DataContextProperty);
            }
            if (newHook != null)
            {
                newHook.SetValue(DataContextProperty, source.DataContext);
            }
        }

        private static void OnDataContextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DataContextHook me = d as DataContextHook;
            if (me == null)
            {
                return;
            }
            if (me.HookFor != null)
            {
                me.HookFor.DataContext = e.NewValue;
            }
        }

        /// <summary>
        /// Runs on every DataContext store; e.g. a bound list whose view points at its second
        /// element stores that element, and a value with no collection view passes unchanged. The
        /// flag is read only at this moment.
        /// </summary>
        private static object OnDataContextCoerce(DependencyObject d, object value)
        {
            var dataContextHook = d as DataContextHook;

            if (dataContextHook == null)
            {
                return value;
            }

            if (dataContextHook.IsSynchronizedWithCurrentItem)
            {
                ICollectionView collectionView = CollectionViewSource.GetDefaultView(value);
                if (collectionView != null)
                {
                    return collectionView.CurrentItem;
                }
            }
            return value;
        }

        /// <summary>
        /// Freezable needs this; a clone starts from the constructor, so it gets the same binding
        /// and the flag set to true.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new DataContextHook();
        }

        #endregion
    }
}
