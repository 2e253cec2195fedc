/*
 * Attaches sorting settings to any ItemsControl as attached properties and, on the first change of
 * any of them, creates a SortingTracker that follows that control's settings. All six properties
 * share one change callback, which records the control in a static set and hooks Unloaded.
 * Unloading drops the control and releases its tracker, and the next Loaded registers it again
 * through the same callback. Each tracker's static constructor declares which computed values
 * depend on which of the control's attached properties, on its IsVisible and on the tracker's own
 * values, and the tracker reads the settings back through the public getters. One lock on
 * registeredItemsControls guards both static sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using JetBrains.Annotations;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyPropertyWrappers;
using Brarovo.Framework.Common.ObjectPaths;

namespace Brarovo.Framework.WpfCommon.AttachedServices
{
    /// <summary>
    ///     Помогает классифицировать прикрепленные свойства сортировок для ItemsControl'а, при этом не ограничивая способ их
    ///     установки (XAML/IL/и т.д.)
    /// </summary>
    public sealed class StaticSortings : DependencyObject
    {
        #region Константы

        /// <summary>
        /// Comparer and the other properties made by RegisterAttached default to null, so setting
        /// one to a non-null value raises the shared callback, which registers the control.
        /// </summary>
        public static readonly DependencyProperty ComparerProperty = RegisterAttached("Comparer", typeof(Func<object, object, int>));
        public static readonly DependencyProperty PropertyNameProperty = RegisterAttached("PropertyName", typeof(string));
        /// <summary>
        /// Registered separately because it needs an Ascending default. WPF raises no change
        /// callback when the value stays the same, so setting only SortDirection to Ascending never
        /// registers a control, while Descending does.
        /// </summary>
        public static readonly DependencyProperty SortDirectionProperty = DependencyProperty.RegisterAttached(
            "SortDirection",
            typeof(ListSortDirection),
            typeof(StaticSortings),
            new PropertyMetadata(ListSortDirection.Ascending, PropertyChangedCallback));
        public static readonly DependencyProperty AssemblyNameProperty = RegisterAttached("AssemblyName", typeof(string));
        public static readonly DependencyProperty NamespacesProperty = RegisterAttached("Namespaces", typeof(string));
        public static readonly DependencyProperty SortingDataPathsProperty = RegisterAttached("SortingDataPaths", typeof(string));

        /// <summary>
        /// Controls that already have a tracker; the return value of Add is what stops a second
        /// tracker being created for the same control. The set is also the lock object for both
        /// sets.
        /// </summary>
        private static readonly HashSet<ItemsControl> registeredItemsControls = new HashSet<ItemsControl>();
        /// <summary>
        /// Keeps each live tracker referenced while its control is registered; trackers leave this
        /// set only through Release, called from ItemsControlUnloaded.
        /// </summary>
        private static readonly HashSet<SortingTracker> sortingTrackers = new HashSet<SortingTracker>();

        #endregion

        #region Приватные методы

        /// <summary>
        /// Shared helper for the nullable attached properties: a null default and the common change
        /// callback.
        /// </summary>
        private static DependencyProperty RegisterAttached(string name, Type propType)
        {
            return DependencyProperty.RegisterAttached(
                name,
                propType,
                typeof(StaticSortings),
                new PropertyMetadata(null, PropertyChangedCallback));
        }

        #endregion

        #region Свойства

        /// <summary>
        /// Each getter and setter here throws ArgumentNullException for a null control and
        /// otherwise reads or writes the attached value directly; a changed value set this way
        /// reaches PropertyChangedCallback.
        /// </summary>
        public static Func<object, object, int> GetComparer([NotNull] System.Windows.Controls.ItemsControl itemsControl)
        {
            if (itemsControl == null)
            {
                throw new ArgumentNullException("itemsControl");
            }

            return (Func<object, object, int>)itemsControl.GetValue(ComparerProperty);
        }

        public static void SetComparer([NotNull] System.Windows.Controls.ItemsControl itemsControl, Func<object, object, int> comparer)
        {
            if (itemsControl == null)
            {
                throw new ArgumentNullException("itemsControl");
            }

            itemsControl.SetValue(ComparerProperty, comparer);
        }

        public static string GetPropertyName([NotNull] System.Windows.Controls.ItemsControl itemsControl)
        {
            if (itemsControl == null)
            {
                throw new ArgumentNullException("itemsControl");
            }

            return (string)itemsControl.GetValue(PropertyNameProperty);
        }

        public static void SetPropertyName([NotNull] System.Windows.Controls.ItemsControl itemsControl, string propertyName)
        {
            if (itemsControl == null)
            {
                throw new ArgumentNullException("itemsControl");
            }

            itemsControl.SetValue(PropertyNameProperty, propertyName);
        }

        public static ListSortDirection GetSortDirection([NotNull] System.Windows.Controls.ItemsControl itemsControl)
        {
            if (itemsControl == null)
            {
                throw new ArgumentNullException("itemsControl");
            }

            return (ListSortDirection)itemsControl.GetValue(SortDirectionProperty);
        }

        public static void SetSortDirection([NotNull] System.Windows.Controls.ItemsControl itemsControl, ListSortDirection sortDirection)
        {
            if (itemsControl == null)
            {
                throw new ArgumentNullException("itemsControl");
            }

            itemsControl.SetValue(SortDirectionProperty, sortDirection);
        }

        public static string GetAssemblyName([NotNull] System.Windows.Controls.ItemsControl itemsControl)
        {
            if (itemsControl == null)
            {
                throw new ArgumentNullException("itemsControl");
            }

            return (string)itemsControl.GetValue(AssemblyNameProperty);
        }

        public static void SetAssemblyName([NotNull] System.Windows.Controls.ItemsControl itemsControl, string assemblyName)
        {
            if (itemsControl == null)
            {
                throw new ArgumentNullException("itemsControl");
            }

            itemsControl.SetValue(AssemblyNameProperty, assemblyName);
        }

        public static string GetNamespaces([NotNull] System.Windows.Controls.ItemsControl itemsControl)
        {
            if (itemsControl == null)
            {
                throw new ArgumentNullException("itemsControl");
            }

            return (string)itemsControl.GetValue(NamespacesProperty);
        }

        public static void SetNamespaces([NotNull] System.Windows.Controls.ItemsControl itemsControl, string namespaces)
        {
            if (itemsControl == null)
            {
                throw new ArgumentNullException("itemsControl");
            }

            itemsControl.SetValue(NamespacesProperty, namespaces);
        }

        public static string GetSortingDataPaths([NotNull] System.Windows.Controls.ItemsControl itemsControl)
        {
            if (itemsControl == null)
            {
                throw new ArgumentNullException("itemsControl");
            }

            return (string)itemsControl.GetValue(SortingDataPathsProperty);
        }

        public static void SetSortingDataPaths([NotNull] System.Windows.Controls.ItemsControl itemsControl, string sortingDataPaths)
        {
            if (itemsControl == null)
            {
                throw new ArgumentNullException("itemsControl");
            }

            itemsControl.SetValue(SortingDataPathsProperty, sortingDataPaths);
        }

        #endregion

        #region Обработчики событий

        /// <summary>
        /// Casts the target to ItemsControl, so setting these properties on any other
        /// DependencyObject throws InvalidCastException. It runs on every change, but only the
        /// first call for a control, or the first after it was unloaded, creates a tracker and
        /// hooks Unloaded; later calls find the control already in the set and do nothing here.
        /// </summary>
        private static void PropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var itemsControl = (System.Windows.Controls.ItemsControl)dependencyObject;
            lock (registeredItemsControls)
            {
                if (registeredItemsControls.Add(itemsControl))
                {
                    sortingTrackers.Add(new SortingTracker(itemsControl));
                    // Released when the control leaves its window, and tracked again when it
                    // returns.
                    itemsControl.Unloaded += ItemsControlUnloaded;
                }
            }
        }

        /// <summary>
        /// Swaps the Unloaded handler for a one-shot Loaded handler so the control can be
        /// registered again. Then, under the lock, it drops the control from the set and removes
        /// every tracker whose Release returns true, which also unhooks that tracker's ItemsSource
        /// handler and unregisters it.
        /// </summary>
        private static void ItemsControlUnloaded(object sender, RoutedEventArgs e)
        {
            var itemsControl = (System.Windows.Controls.ItemsControl)sender;
            itemsControl.Unloaded -= ItemsControlUnloaded;
            itemsControl.Loaded += ItemsControlLoaded;
            lock (registeredItemsControls)
            {
                registeredItemsControls.Remove(itemsControl);
                sortingTrackers.RemoveWhere(sortingTracker => sortingTracker.Release(itemsControl));
            }
        }

        /// <summary>
        /// Unsubscribes first so the control is registered again only once; PropertyChangedCallback
        /// uses only the control, so the empty event args are never read.
        /// </summary>
        private static void ItemsControlLoaded(object sender, RoutedEventArgs e)
        {
            var itemsControl = (System.Windows.Controls.ItemsControl)sender;
            itemsControl.Loaded -= ItemsControlLoaded;
            PropertyChangedCallback(itemsControl, new DependencyPropertyChangedEventArgs());
        }

        #endregion

        #region Классы

        private sealed class SortingTracker : SortingTrackerBase<SortingTracker>
        {
            private readonly ItemsControl itemsControl;

            #region Статические

            /// <summary>
            /// Runs once for the type, before the first tracker is built, so every tracker shares
            /// these registrations. Each AddDependency call names a key, the function that computes
            /// that value for a tracker, and the paths it depends on, rooted either at the
            /// tracker's itemsControl field or at the tracker's own properties.
            /// </summary>
            static SortingTracker()
            {
                itemsSourcePropertyWrapper = DependencyPropertyWrapper.GetWrapperFor(ItemsControl.ItemsSourceProperty);
                ObjectPath.LinearPath rootPath = ObjectPath.Create<SortingTracker>(st => st.itemsControl);

                tracker.AddDependency(
                    PathPropertyKey,
                    st => st.GetObjectPath(),
                    rootPath.Combine(AssemblyNameProperty),
                    rootPath.Combine(NamespacesProperty),
                    rootPath.Combine(SortingDataPathsProperty));

                tracker.AddDependency(
                    CustomComparerPropertyKey,
                    st => st.GetCustomComparer(),
                    rootPath.Combine(SortDirectionProperty),
                    rootPath.Combine(PropertyNameProperty),
                    rootPath.Combine(ComparerProperty));

                // TrackChanges is computed from the control's IsVisible.
                tracker.AddDependency(
                    TrackChangesPropertyKey,
                    st => st.itemsControl.IsVisible,
                    ObjectPath.Create<SortingTracker>(st => st.itemsControl).Combine(UIElement.IsVisibleProperty));

                // The collection depends on TrackChanges, Path and View, which are the tracker's
                // own values, so it is chained after the entries above and is not tied to the
                // control's properties directly.
                tracker.AddDependency(
                    CollectionPropertyKey,
                    st => st.GetCollection(),
                    ObjectPath.CreatePath(TrackChangesProperty),
                    ObjectPath.CreatePath(PathProperty),
                    ObjectPath.CreatePath(ViewProperty));
            }

            #endregion

            /// <summary>
            /// Hooks ItemsSource changes and calls SetViewFromItemsSource with the current source
            /// before tracker.Register, so the view is already set when the tracker registers.
            /// </summary>
            public SortingTracker([NotNull] ItemsControl itemsControl)
            {
                this.itemsControl = itemsControl;

                itemsSourcePropertyWrapper.AddValueChanged(itemsControl, ItemsSourcePropertyChanged);
                SetViewFromItemsSource(itemsControl.ItemsSource);

                tracker.Register(this);
            }

            /// <summary>
            /// Drops the hooks that hold the control, if this tracker is the control's.
            /// </summary>
            public bool Release(ItemsControl control)
            {
                // Compared by reference. RemoveWhere calls this for every tracker, so each tracker
                // for another control returns false and keeps its hooks.
                if (this.itemsControl != control)
                {
                    return false;
                }
                itemsSourcePropertyWrapper.RemoveValueChanged(control, ItemsSourcePropertyChanged);
                tracker.UnRegister(this);
                return true;
            }

            /// <summary>
            /// These overrides let the base class read the settings of this tracker's own control.
            /// </summary>
            protected override string GetAssemblyName()
            {
                return StaticSortings.GetAssemblyName(this.itemsControl);
            }

            protected override string GetNamespaces()
            {
                return StaticSortings.GetNamespaces(this.itemsControl);
            }

            protected override string GetSortingDataPaths()
            {
                return StaticSortings.GetSortingDataPaths(this.itemsControl);
            }

            /// <summary>
            /// PropertyName takes precedence over Comparer: with PropertyName "Name" and Descending
            /// the result is a DescendingPropertyComparer for "Name", and any Comparer is ignored.
            /// With no PropertyName the delegate is wrapped according to the direction, and null is
            /// returned when neither is set.
            /// </summary>
            private IComparer GetCustomComparer()
            {
                ListSortDirection sortDirection = GetSortDirection(this.itemsControl);
                string propertyName = GetPropertyName(this.itemsControl);
                if (propertyName != null)
                {
                    return sortDirection == ListSortDirection.Ascending ? new AscendingPropertyComparer(propertyName) : (IComparer)new DescendingPropertyComparer(propertyName);
                }

                Func<object, object, int> customComparer = GetComparer(this.itemsControl);
                if (customComparer == null)
                {
                    return null;
                }

                return sortDirection == ListSortDirection.Ascending ? new AscendingComparer(customComparer) : (IComparer)new DescendingComparer(customComparer);
            }

            /// <summary>
            /// Returns null unless both a path and a view exist and TrackChanges is set, so a
            /// hidden control yields no collection.
            /// </summary>
            private System.Collections.Specialized.INotifyCollectionChanged GetCollection()
            {
                if (Path == null || View == null || !TrackChanges)
                {
                    return null;
                }

                // A SourceCollection that does not implement INotifyCollectionChanged, such as an
                // array, is not tracked.
                return View.SourceCollection as System.Collections.Specialized.INotifyCollectionChanged;
            }
        }

        #endregion
    }
}
