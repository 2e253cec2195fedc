/*
 * Keeps a ListCollectionView sorted by a custom comparer and re-sorts it when tracked dependency
 * properties of its items change. Derived types supply an assembly, a list of namespaces and a
 * text of property chains, and GetObjectPath parses these into an ObjectPath rooted at the
 * trackingCollection field. The tracker resolves its View from an items source and applies
 * CustomComparer as the view's CustomSort while TrackChanges is true. It starts tracking the path
 * once a Collection is set. When the path reports that item data changed, PathDataChanged
 * reassigns the view's comparer so the view sorts again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Data;
using JetBrains.Annotations;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyPropertyWrappers;
using Brarovo.Framework.Common.DependencyTracking;
using Brarovo.Framework.Common.ObjectPaths;
using MethodAttributes = System.Reflection.MethodAttributes;

namespace Brarovo.Framework.WpfCommon.AttachedServices
{
    /// <summary>
    /// Поведение для привязанной к ListCollectionView сортировки при изменении свойства элемента
    /// </summary>
    internal abstract class SortingTrackerBase<T> : DependencyObject where T : SortingTrackerBase<T>
    {
        /// <summary>
        /// These read-only properties are registered through DependencyPropertyHelper&lt;T&gt;.
        /// Their keys are protected, so derived types can set Path, Collection, CustomComparer and
        /// TrackChanges, while View is set only by this class.
        /// </summary>
        protected static readonly DependencyPropertyKey PathPropertyKey = DependencyPropertyHelper<T>.RegisterReadOnly<ObjectPath.Path>(
            st => st.Path, changedCallback: PathPropertyChanged);
        protected static readonly DependencyProperty PathProperty = PathPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey ViewPropertyKey = DependencyPropertyHelper<T>.RegisterReadOnly<ListCollectionView>(
            st => st.View, changedCallback: ViewPropertyChanged);
        protected static readonly DependencyProperty ViewProperty = ViewPropertyKey.DependencyProperty;

        protected static readonly DependencyPropertyKey CollectionPropertyKey = DependencyPropertyHelper<T>.RegisterReadOnly<INotifyCollectionChanged>(
            st => st.Collection, changedCallback: CollectionPropertyChanged);
        protected static readonly DependencyProperty CollectionProperty = CollectionPropertyKey.DependencyProperty;

        protected static readonly DependencyPropertyKey CustomComparerPropertyKey = DependencyPropertyHelper<T>.RegisterReadOnly<IComparer>(
            st => st.CustomComparer, changedCallback: CustomComparerOrTrackChangesPropertyChanged);
        protected static readonly DependencyProperty CustomComparerProperty = CustomComparerPropertyKey.DependencyProperty;

        protected static readonly DependencyPropertyKey TrackChangesPropertyKey = DependencyPropertyHelper<T>.RegisterReadOnly(
            st => st.TrackChanges, false, changedCallback: CustomComparerOrTrackChangesPropertyChanged);
        protected static readonly DependencyProperty TrackChangesProperty = TrackChangesPropertyKey.DependencyProperty;

        protected static readonly DependenciesTracker<T> tracker = new DependenciesTracker<T>();
        protected static IDependencyPropertyWrapper itemsSourcePropertyWrapper;
        private static readonly IDependencyPropertyWrapper collectionViewSourceViewPropertyWrapper = DependencyPropertyWrapper.GetWrapperFor(CollectionViewSource.ViewProperty);

        /// <summary>
        /// Root object of the tracked path. It mirrors Collection and is null while no collection
        /// is set, which PathPropertyChanged checks before starting or stopping tracking.
        /// </summary>
        private INotifyCollectionChanged trackingCollection;

        private static readonly Func<string, Type> GetTypeByName = ((Func<string, Type>)Type.GetType).Memoize(true);
        /// <summary>
        /// RegexMatch checks a chain such as (Person.Address).(Address.City), made of parenthesised
        /// Type.Property pairs joined by dots. RegexParse captures each pair without its
        /// parentheses.
        /// </summary>
        private static readonly Regex RegexMatch = new Regex(@"\([^.\)]+\.[^.\)]+\)(\.\([^.\)]+\.[^.\)]+\))*", RegexOptions.Compiled);
        private static readonly Regex RegexParse = new Regex(@"\(([^.\)]+\.[^.\)]+)\)", RegexOptions.Compiled);

        protected abstract string GetAssemblyName();
        protected abstract string GetNamespaces();
        protected abstract string GetSortingDataPaths();

        /// <summary>
        /// Unsubscribes from the old CollectionViewSource before resolving the new source, so a
        /// replaced source no longer changes View.
        /// </summary>
        protected void ItemsSourcePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var oldCollectionViewSource = args.OldValue as CollectionViewSource;
            if (oldCollectionViewSource != null)
            {
                collectionViewSourceViewPropertyWrapper.RemoveValueChanged(oldCollectionViewSource, CollectionViewSourceViewPropertyChanged);
            }

            SetViewFromItemsSource(args.NewValue);
        }
        /// <summary>
        /// A ListCollectionView is used directly, and a CollectionViewSource is followed through
        /// its View property. Anything else goes through its default view, and the cast there
        /// throws if that default view is not a ListCollectionView.
        /// </summary>
        protected void SetViewFromItemsSource(object itemsSource)
        {
            if (itemsSource is ListCollectionView)
            {
                View = (ListCollectionView)itemsSource;
            }
            else if (itemsSource is CollectionViewSource)
            {
                collectionViewSourceViewPropertyWrapper.AddValueChanged((CollectionViewSource)itemsSource, CollectionViewSourceViewPropertyChanged);
                SetViewFromCollectionViewSource((CollectionViewSource)itemsSource);
            }
            else
            {
                View = (ListCollectionView)CollectionViewSource.GetDefaultView(itemsSource);
            }
        }
        private void CollectionViewSourceViewPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            SetViewFromCollectionViewSource((CollectionViewSource)dependencyObject);
        }
        /// <summary>
        /// A null View on the source clears View, and ViewPropertyChanged then removes the comparer
        /// from the previous view.
        /// </summary>
        private void SetViewFromCollectionViewSource(CollectionViewSource collectionViewSource)
        {
            if (collectionViewSource.View == null)
            {
                View = null;
                return;
            }

            View = (ListCollectionView)collectionViewSource.View;
        }

        protected ObjectPath.Path Path
        {
            get { return (ObjectPath.Path)GetValue(PathProperty); }
        }
        protected ListCollectionView View
        {
            get { return (ListCollectionView)GetValue(ViewProperty); }
            private set { SetValue(ViewPropertyKey, value); }
        }
        private INotifyCollectionChanged Collection
        {
            get { return (INotifyCollectionChanged)GetValue(CollectionProperty); }
        }
        private IComparer CustomComparer
        {
            get { return (IComparer)GetValue(CustomComparerProperty); }
        }
        protected bool TrackChanges
        {
            get { return (bool)GetValue(TrackChangesProperty); }
        }

        protected ObjectPath.Path GetObjectPath()
        {
            return GetObjectPath(GetAssemblyName(), GetNamespaces(), GetSortingDataPaths());
        }
        /// <summary>
        /// Does nothing when there is no view. With a comparer set, turning TrackChanges off clears
        /// CustomSort and turning it on restores the comparer; a null comparer leaves CustomSort as
        /// it is.
        /// </summary>
        private static void CustomComparerOrTrackChangesPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var sortingTracker = (T)dependencyObject;

            if (sortingTracker.View == null)
                return;

            if (sortingTracker.CustomComparer != null)
                sortingTracker.View.CustomSort = sortingTracker.TrackChanges ? sortingTracker.CustomComparer : null;
        }
        /// <summary>
        /// Clearing CustomSort on the old view means this tracker stops sorting a view once it is
        /// no longer the View.
        /// </summary>
        private static void ViewPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var sortingTracker = (T)dependencyObject;
            if (args.OldValue != null)
                ((ListCollectionView)args.OldValue).CustomSort = null;
            // As in CustomComparerOrTrackChangesPropertyChanged, the comparer applies only while
            // TrackChanges is true.
            if (args.NewValue != null && sortingTracker.CustomComparer != null && sortingTracker.TrackChanges)
                ((ListCollectionView)args.NewValue).CustomSort = sortingTracker.CustomComparer;
        }
        /// <summary>
        /// Moves the PathDataChanged handler from the old path to the new one. If a collection is
        /// already tracked, it moves the tracking too, so only the current path reports changes for
        /// this tracker.
        /// </summary>
        private static void PathPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var sortingTracker = (T)dependencyObject;
            var oldPath = (ObjectPath.Path)args.OldValue;
            var newPath = (ObjectPath.Path)args.NewValue;

            if (oldPath != null)
            {
                if (sortingTracker.trackingCollection != null)
                    oldPath.StopTrackingChanges(sortingTracker);
                oldPath.PathDataChanged -= PathDataChanged;
            }

            if (newPath != null)
            {
                newPath.PathDataChanged += PathDataChanged;
                if (sortingTracker.trackingCollection != null)
                    newPath.StartTrackingChanges(sortingTracker);
            }
        }
        private static void CollectionPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var sortingTracker = (T)dependencyObject;

            var oldCollection = (INotifyCollectionChanged)args.OldValue;
            var newCollection = (INotifyCollectionChanged)args.NewValue;
                
            // Tracking stops before trackingCollection is replaced and starts after it is
            // assigned. The path is rooted at that field, so it must see the old root when
            // stopping and the new root when starting.
            if (oldCollection != null)
            {
                sortingTracker.Path.StopTrackingChanges(sortingTracker);
            }

            sortingTracker.trackingCollection = newCollection;

            if (newCollection != null)
            {
                sortingTracker.Path.StartTrackingChanges(sortingTracker);
            }
        }
        /// <summary>
        /// Setting CustomSort makes a ListCollectionView refresh. Passing through null and back
        /// keeps the same comparer while making the view re-sort with the changed item data.
        /// </summary>
        private static void PathDataChanged(ObjectPath.Path path, DependencyObject dependencyObject)
        {
            var sortingTracker = (T)dependencyObject;

            var tempView = sortingTracker.View;
            var tempComparer = tempView.CustomSort;
            tempView.CustomSort = null;
            tempView.CustomSort = tempComparer;
        }

        /// <summary>
        /// Returns null when any of the three texts is blank. For a paths text of
        /// '(A.P);(B.Q).(C.R)' it builds two chains from trackingCollection, one through A.P and
        /// one through B.Q and then C.R, and merges them. A single chain is returned without
        /// merging.
        /// </summary>
        private static ObjectPath.Path GetObjectPath(string assemblyNameString, string namespacesString, string sortingDataPathsString)
        {
            if (assemblyNameString.IsNullOrWhiteSpace() ||
                namespacesString.IsNullOrWhiteSpace() ||
                sortingDataPathsString.IsNullOrWhiteSpace())
                return null;
            assemblyNameString = assemblyNameString.Trim();
            var namespaces = GetNamespacesList(namespacesString).ToList();
            // Reached when the text holds only separators and spaces, such as ' ; ', because blank
            // text has already returned null above.
            if (namespaces.Count == 0)
            {
                throw new Exception(String.Format("Invalid namespaces value: '{0}'", namespacesString));
            }

            ObjectPath.LinearPath totalPath = ObjectPath.Create<T>(cd => cd.trackingCollection);
            var paths = new List<ObjectPath.Path>();
            foreach (var chainPath in GetChainPaths(sortingDataPathsString))
            {
                ObjectPath.LinearPath subpath = totalPath;
                foreach (string pathChunk in GetPathDependencyProperties(chainPath))
                {
                    var splittedPath = GetTypeAndDependencyPropertyNames(pathChunk);
                    string typeName = splittedPath.First;
                    string dependencyPropertyName = splittedPath.Second;

                    Type type = GetType(typeName, assemblyNameString, namespaces);
                    DependencyProperty dependencyProperty = GetDependencyProperty(dependencyPropertyName, type);

                    subpath = subpath.Combine(dependencyProperty);
                }
                paths.Add(subpath);
            }

            return paths.Count == 1 ? paths[0] : ObjectPath.Merge(paths);
        }
        /// <summary>
        /// Tries 'namespace.TypeName, assembly' for each namespace in order and takes the first
        /// non-null result. The sequence is lazy, so no further namespaces are tried after a hit;
        /// if none resolves, the exception lists every namespace.
        /// </summary>
        private static Type GetType(string typeName, string assemblyName, IEnumerable<string> possibleNamespaces)
        {
            Type type = possibleNamespaces.Select(ns => GetTypeByName(ns + '.' + typeName + ", " + assemblyName))
                                          .FirstOrDefault(t => t != null);
            if (type == null)
            {
                throw new Exception(String.Format("Type '{0}' in namespaces {1} not exists", typeName, possibleNamespaces.Select(n => "'" + n + "'").Join(", ")));
            }
            return type;
        }
        private static DependencyProperty GetDependencyProperty(string dependencyPropertyName, Type ownerType)
        {
            // Looks the name up with ownerType as both owner and target type. A missing property
            // gives null, which is reported as an exception naming the property and the type.
            var dependencyPropertyDescriptor = DependencyPropertyDescriptor.FromName(dependencyPropertyName, ownerType, ownerType);
            if (dependencyPropertyDescriptor == null)
            {
                throw new Exception(String.Format("DependencyProperty '{0}' for type '{1}' not exists", dependencyPropertyName, ownerType));
            }
            return dependencyPropertyDescriptor.DependencyProperty;
        }
        /// <summary>
        /// Splits on ';', drops blank entries and trims the rest, so 'A.B; ;C' gives 'A.B' and 'C'.
        /// GetChainPaths below applies the same rule to the paths text.
        /// </summary>
        private static IEnumerable<string> GetNamespacesList(string namespaces)
        {
            var splittedPath = namespaces.Split(';');
            return splittedPath.Where(s => !s.IsNullOrWhiteSpace()).Select(s => s.Trim());
        }
        private static IEnumerable<string> GetChainPaths(string paths)
        {
            var splittedPath = paths.Split(';');
            return splittedPath.Where(s => !s.IsNullOrWhiteSpace()).Select(s => s.Trim());
        }
        /// <summary>
        /// Checks the whole chain before parsing, so a bad chain fails with its full text. The
        /// returned pairs are produced lazily and keep their order in the chain.
        /// </summary>
        private static IEnumerable<string> GetPathDependencyProperties(string chainPath)
        {
            if (!chainPath.Match(RegexMatch))
            {
                throw new Exception(String.Format("Invalid syntax in SortingDataPathsProperty value: '{0}'", chainPath));
            }
            return RegexParse.Matches(chainPath).Cast<Match>().Select(m => m.Groups[1].Value);
        }
        /// <summary>
        /// Each pair must split into exactly two non-empty trimmed names, type first and property
        /// second, so 'Person.Address' gives ('Person', 'Address').
        /// </summary>
        private static Pair<string, string> GetTypeAndDependencyPropertyNames(string pathChunk)
        {
            var splittedChunk = pathChunk.Split('.');
            var chunkNames = splittedChunk.Select(s => s.Trim()).ToList();
            if (chunkNames.Count != 2 || chunkNames.Any(s => s.Length == 0))
            {
                throw new Exception(String.Format("Invalid syntax in SortingDataPathsProperty value: '{0}'", pathChunk));
            }
            return new Pair<string, string>(chunkNames[0], chunkNames[1]);
        }
    }
}
