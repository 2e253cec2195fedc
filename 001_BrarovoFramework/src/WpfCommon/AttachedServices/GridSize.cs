/*
 * Lets XAML set how many rows and columns a Grid has through two attached int properties. Each
 * property defaults to 1 and rejects values below 1. When a value changes, its callback casts the
 * target to Grid and grows or shrinks the matching definitions collection to the new count. The
 * getters read the live definition counts rather than the stored property value.
 */
using System.Windows;
using System.Windows.Controls;
using JetBrains.Annotations;

namespace Brarovo.Framework.WpfCommon.AttachedServices
{
    public static class GridSize
    {
        [UsedImplicitly]
        public static readonly DependencyProperty RowsCountProperty = RegisterAttached("RowsCount", RowsCountChanged);

        [UsedImplicitly]
        public static readonly DependencyProperty ColumnsCountProperty = RegisterAttached("ColumnsCount", ColumnsCountChanged);

        /// <summary>
        /// Both properties share this registration: an int type, a default of 1, and
        /// ValidateValueCallback, so a value of 0 or less is rejected when it is set.
        /// </summary>
        private static DependencyProperty RegisterAttached(string name, PropertyChangedCallback propertyChanged)
        {
            return DependencyProperty.RegisterAttached(
                name,
                typeof(int),
                typeof(GridSize),
                new PropertyMetadata(1, propertyChanged),
                ValidateValueCallback);
        }

        private static bool ValidateValueCallback(object value)
        {
            return (int)value > 0;
        }

        /// <summary>
        /// Runs only when the stored value actually changes, and the cast throws if the property is
        /// set on anything but a Grid.
        /// </summary>
        private static void RowsCountChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var grid = (Grid)dependencyObject;
            SetDimensionItemsCount(
                grid.RowDefinitions,
                (int)args.NewValue,
                height => new RowDefinition { Height = height });
        }

        private static void ColumnsCountChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var grid = (Grid)dependencyObject;
            SetDimensionItemsCount(
                grid.ColumnDefinitions,
                (int)args.NewValue,
                width => new ColumnDefinition { Width = width });
        }

        /// <summary>
        /// Returns RowDefinitions.Count, which can differ from the stored attached value if rows
        /// were added or removed directly on the grid.
        /// </summary>
        [UsedImplicitly]
        public static int GetRowsCount([NotNull] Grid grid)
        {
            if (grid == null)
                throw new System.ArgumentNullException("grid");
            return grid.RowDefinitions.Count;
        }

        [UsedImplicitly]
        public static void SetRowsCount([NotNull] Grid grid, int rowsCount)
        {
            if (grid == null)
                throw new System.ArgumentNullException("grid");

            grid.SetValue(RowsCountProperty, rowsCount);
        }

        [UsedImplicitly]
        public static int GetColumnsCount([NotNull] Grid grid)
        {
            if (grid == null)
                throw new System.ArgumentNullException("grid");
            return grid.ColumnDefinitions.Count;
        }

        [UsedImplicitly]
        public static void SetColumnsCount([NotNull] Grid grid, int columnsCount)
        {
            if (grid == null)
                throw new System.ArgumentNullException("grid");

            grid.SetValue(ColumnsCountProperty, columnsCount);
        }

        /// <summary>
        /// Changes only the end of the collection, so definitions at lower indices keep their
        /// sizes; new ones are 1* so they share the leftover space equally.
        /// </summary>
        private static void SetDimensionItemsCount<T>([NotNull] System.Collections.Generic.IList<T> items, int count, [NotNull] System.Func<GridLength, T> itemsFactory)
            where T : DefinitionBase
        {
            if (items.Count == count)
                return;

            if (items.Count < count)
            {
                // Example: 2 items and a count of 5 give i = 3, 2, 1, which appends three
                // star-sized definitions.
                for (var i = count - items.Count; i > 0; i--)
                {
                    items.Add(itemsFactory(new GridLength(1, GridUnitType.Star)));
                }
            }
            else
            {
                // Removing from the last index downward keeps the indices still to visit valid; 5
                // items and a count of 2 remove indices 4, 3 and 2.
                for (var i = items.Count - 1; i >= count; i--)
                {
                    items.RemoveAt(i);
                }
            }
        }
    }

}
