namespace Brarovo.Framework.WpfCommon.AttachedServices {
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls.Primitives;
	using System.Collections.Specialized;
	using System.Collections.Generic;

	using JetBrains.Annotations;

	using Brarovo.Framework.Common;
	using Brarovo.Framework.Common.DependencyPropertyWrappers;
	using Brarovo.Framework.Common.ObjectPaths;

	/// <summary>
	/// Сервис для использования в комбинации с фоновой сортировкой.
	/// </summary>
	/// <see cref="BackgroundSorting"/>
	public sealed class DynamicSortings : DependencyObject {
		/// <summary>
		/// Уникальный элемент управления, который активирует одну из сортировок.
		/// </summary>
		/// <remarks>
		/// Все зарегистрированные элементы сгруппированы в зависимости от их свойства GroupName.
		/// </remarks>
		public static readonly DependencyProperty GroupNameProperty =
			DependencyProperty.RegisterAttached("GroupName", typeof(string), typeof(DynamicSortings), new PropertyMetadata(null, OnGroupNameChanged));

		/// <summary>
		/// Реализация компаратора, используемого сортировкой.
		/// </summary>
		public static readonly DependencyProperty ComparerProperty =
			DependencyProperty.RegisterAttached("Comparer", typeof(Func<Object, Object, Int32>), typeof(DynamicSortings));

		/// <summary>
		/// Путь к элементу в коллекции, по которому происходит сортировка.
		/// </summary>
		public static readonly DependencyProperty PropertyPathProperty =
			DependencyProperty.RegisterAttached("PropertyPath", typeof(string), typeof(DynamicSortings));

		/// <summary>
		/// Привязка к источнику, в котором происходит сортировка.
		/// </summary>
		public static readonly DependencyProperty SourceProperty =
			DependencyProperty.RegisterAttached("Source", typeof(object), typeof(DynamicSortings));

		/// <summary>
		/// Привязка к имени сборки, в которой объявлены классы данных сортировки.
		/// </summary>
		public static readonly DependencyProperty AssemblyNameProperty =
			DependencyProperty.RegisterAttached("AssemblyName", typeof(string), typeof(DynamicSortings));

		/// <summary>
		/// Привязка к пространствам имен, в которых располагаются классы данных сортировки.
		/// </summary>
		/// <remarks>
		/// Пространства имен разделяются запятыми.
		/// </remarks>
		public static readonly DependencyProperty NamespacesProperty =
			DependencyProperty.RegisterAttached("Namespaces", typeof(string), typeof(DynamicSortings));

		/// <summary>
		/// Привязка к именам классов данных сортировки.
		/// </summary>
		/// <remarks>
		/// Классы данных разделяются запятыми.
		/// </remarks>
		public static readonly DependencyProperty SortingDataPathsProperty =
			DependencyProperty.RegisterAttached("SortingDataPaths", typeof(string), typeof(DynamicSortings));

		/// <summary>
		/// Group name to the set of its buttons; a HashSet keeps a button from being stored twice
		/// in one group. Guarded by locking the dictionary itself.
		/// </summary>
		private static readonly HashSetMultiDictionary<string, ToggleButton> groupNameToElements = new HashSetMultiDictionary<string, ToggleButton>();
		/// <summary>
		/// One tracker per button whose group name is non-empty. Guarded by locking the set itself.
		/// </summary>
		private static readonly HashSet<SortingTracker> columns = new HashSet<SortingTracker>();

		/// <summary>
		/// Возвращает имя группы сортировок, к которой принадлежит элемент управления.
		/// </summary>
		/// <param name="element">
		/// Элемент управления, для которого возвращается имя группы сортировок.
		/// </param>
		/// <returns>
		/// Имя группы сортировок, к которой принадлежит элемент управления.
		/// </returns>
		/// <exception cref="ArgumentNullException"><paramref name="element"/> равен <c>null</c>.</exception>
		public static String GetGroupName(ToggleButton element) {
			if (element == null) 
				throw new ArgumentNullException("element");
			
			// Null when the button has no group.
			return (String)element.GetValue(GroupNameProperty);
		}

		/// <summary>
		/// Устанавливает имя группы сортировок, к которой принадлежит элемент управления.
		/// </summary>
		/// <param name="element">
		/// Элемент управления, для которого устанавливается имя группы сортировок.
		/// </param>
		/// <param name="value">
		/// Имя группы сортировок, к которой принадлежит элемент управления.
		/// </param>
		/// <exception cref="ArgumentNullException"><paramref name="element"/> равен <c>null</c>.</exception>
		public static void SetGroupName(ToggleButton element, String value) {
			if (element == null) 
				throw new ArgumentNullException("element");

			element.SetValue(GroupNameProperty, value);
		}

		/// <summary>
		/// Возвращает делегат, сравнивающий элементы коллекции <see cref="PropertyPathProperty"/>.
		/// </summary>
		/// <param name="element">
		/// Элемент описывающий сортировку.
		/// </param>
		/// <returns>
		/// Делегат, сравнивающий элементы коллекции <see cref="PropertyPathProperty"/>.
		/// </returns>
		/// <exception cref="ArgumentNullException"><paramref name="element"/> равен <c>null</c>.</exception>
		public static Func<Object, Object, Int32> GetComparer(ToggleButton element) {
			if (element == null) 
				throw new ArgumentNullException("element");

			return (Func<Object, Object, Int32>)element.GetValue(ComparerProperty);
		}

		/// <summary>
		/// Устанавливает делегат, сравнивающий элементы коллекции <see cref="PropertyPathProperty"/>.
		/// </summary>
		/// <param name="element">
		/// Элемент описывающий сортировку.
		/// </param>
		/// <param name="value">
		/// Делегат, сравнивающий элементы коллекции <see cref="PropertyPathProperty"/>.
		/// </param>
		/// <exception cref="ArgumentNullException"><paramref name="element"/> равен <c>null</c>.</exception>
		public static void SetComparer(ToggleButton element, Func<Object, Object, Int32> value) {
			if (element == null) 
				throw new ArgumentNullException("element");

			element.SetValue(ComparerProperty, value);
		}

		/// <summary>
		/// Возвращает путь к элементу в коллекции, по которому сортируется коллекция.
		/// </summary>
		/// <param name="element">
		/// Элемент описывающий сортировку.
		/// </param>
		/// <returns>
		/// Путь к элементу в коллекции, по которому сортируется коллекция.
		/// </returns>
		/// <exception cref="ArgumentNullException"><paramref name="element"/> равен <c>null</c>.</exception>
		public static String GetPropertyPath(ToggleButton element) {
			if (element == null) 
				throw new ArgumentNullException("element");

			return (String)element.GetValue(PropertyPathProperty);
		}

		/// <summary>
		/// Устанавливает путь к элементу в коллекции, по которому сортируется коллекция.
		/// </summary>
		/// <param name="element">
		/// Элемент описывающий сортировку.
		/// </param>
		/// <param name="value">
		/// Путь к элементу в коллекции, по которому сортируется коллекция.
		/// </param>
		/// <exception cref="ArgumentNullException"><paramref name="element"/> равен <c>null</c>.</exception>
		public static void SetPropertyPath(ToggleButton element, String value) {
			if (element == null) 
				throw new ArgumentNullException("element");

			element.SetValue(PropertyPathProperty, value);
		}

		/// <summary>
		/// Возвращает коллекцию, которая сортируется.
		/// </summary>
		/// <param name="element">
		/// Элемент, описывающий сортировку.
		/// </param>
		/// <returns>
		/// Коллекция, которая сортируется.
		/// </returns>
		/// <exception cref="ArgumentNullException"><paramref name="element"/> равен <c>null</c>.</exception>
		public static Object GetSource(ToggleButton element) {
			if (element == null) 
				throw new ArgumentNullException("element");

			return element.GetValue(SourceProperty);
		}

		/// <summary>
		/// Устанавливает коллекцию, которая сортируется.
		/// </summary>
		/// <param name="element">
		/// Элемент, описывающий сортировку.
		/// </param>
		/// <param name="value">
		/// Коллекция, которая сортируется.
		/// </param>
		/// <exception cref="ArgumentNullException"><paramref name="element"/> равен <c>null</c>.</exception>
		public static void SetSource(ToggleButton element, Object value) {
			if (element == null) 
				throw new ArgumentNullException("element");

			element.SetValue(SourceProperty, value);
		}

		/// <summary>
		/// Возвращает имя сборки, в которой объявлены классы данных сортировки.
		/// </summary>
		/// <param name="element">
		/// Элемент, описывающий сортировку.
		/// </param>
		/// <returns>
		/// Имя сборки, в которой объявлены классы данных сортировки.
		/// </returns>
		/// <exception cref="ArgumentNullException"><paramref name="element"/> равен <c>null</c>.</exception>
		public static String GetAssemblyName(ToggleButton element) {
			if (element == null) 
				throw new ArgumentNullException("element");

			return (String)element.GetValue(AssemblyNameProperty);
		}

		/// <summary>
		/// Устанавливает имя сборки, в которой объявлены классы данных сортировки.
		/// </summary>
		/// <param name="element">
		/// Элемент, описывающий сортировку.
		/// </param>
		/// <param name="value">
		/// Имя сборки, в которой объявлены классы данных сортировки.
		/// </param>
		/// <exception cref="ArgumentNullException"><paramref name="element"/> равен <c>null</c>.</exception>
		public static void SetAssemblyName(ToggleButton element, String value) {
			if (element == null) 
				throw new ArgumentNullException("element");

			element.SetValue(AssemblyNameProperty, value);
		}

		/// <summary>
		/// Возвращает пространства имен, в которых объявлены классы данных сортировки.
		/// </summary>
		/// <param name="element">
		/// Элемент, описывающий сортировку.
		/// </param>
		/// <returns>
		/// Пространства имен, в которых объявлены классы данных сортировки.
		/// </returns>
		/// <exception cref="ArgumentNullException"><paramref name="element"/> равен <c>null</c>.</exception>
		public static String GetNamespaces(ToggleButton element) {
			if (element == null) 
				throw new ArgumentNullException("element");

			return (String)element.GetValue(NamespacesProperty);
		}

		/// <summary>
		/// Устанавливает пространства имен, в которых объявлены классы данных сортировки.
		/// </summary>
		/// <param name="element">
		/// Элемент, описывающий сортировку.
		/// </param>
		/// <param name="value">
		/// Пространства имен, в которых объявлены классы данных сортировки.
		/// </param>
		/// <exception cref="ArgumentNullException"><paramref name="element"/> равен <c>null</c>.</exception>
		public static void SetNamespaces(ToggleButton element, String value) {
			if (element == null) 
				throw new ArgumentNullException("element");

			element.SetValue(NamespacesProperty, value);
		}

		/// <summary>
		/// Возвращает имена классов данных сортировки.
		/// </summary>
		/// <param name="element">
		/// Элемент, описывающий сортировку.
		/// </param>
		/// <returns>
		/// Имена классов данных сортировки.
		/// </returns>
		/// <exception cref="ArgumentNullException"><paramref name="element"/> равен <c>null</c>.</exception>
		public static String GetSortingDataPaths(ToggleButton element) {
			if (element == null) 
				throw new ArgumentNullException("element");

			return (String)element.GetValue(SortingDataPathsProperty);
		}

		/// <summary>
		/// Устанавливает имена классов данных сортировки.
		/// </summary>
		/// <param name="element">
		/// Элемент, описывающий сортировку.
		/// </param>
		/// <param name="value">
		/// Имена классов данных сортировки.
		/// </param>
		/// <exception cref="ArgumentNullException"><paramref name="element"/> равен <c>null</c>.</exception>
		public static void SetSortingDataPaths(ToggleButton element, String value) {
			if (element == null) 
				throw new ArgumentNullException("element");

			element.SetValue(SortingDataPathsProperty, value);
		}

		private static void OnGroupNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			var element = (ToggleButton)d;
			var newValue = e.NewValue as string;
			var oldValue = e.OldValue as string;
			// Same name, including null to null, needs no re-registration; registering twice would
			// add the Checked and Unchecked handlers a second time.
			if (newValue == oldValue)
				return;

			// Transitions: empty to name registers and creates a tracker, name to empty
			// unregisters and drops the tracker, name to another name only moves the button
			// between groups and keeps its existing tracker. IsNullOrEmpty treats "" like null, so
			// "" never forms a group.
			if (oldValue.IsNullOrEmpty()) {
				if (!newValue.IsNullOrEmpty()) {
					RegisterButtonInGroup(newValue, element);
					lock (columns)
						columns.Add(new SortingTracker(element));
				}
			}
			else {
				UnregisterButtonFromGroup(oldValue, element);
				if (newValue.IsNullOrEmpty())
					lock (columns)
						columns.RemoveWhere(cd => cd.Button == element);
				else
					RegisterButtonInGroup(newValue, element);
			}
		}

		/// <summary>
		/// The handlers are attached only here, so a button with no group name never clears other
		/// buttons.
		/// </summary>
		private static void RegisterButtonInGroup(string groupName, ToggleButton element) {
			lock (groupNameToElements) {
				groupNameToElements[groupName].Add(element);
			}

			element.Checked += ToggleButtonChecked;
			element.Unchecked += ToggleButtonUnchecked;
		}

		/// <summary>
		/// Detaching the handlers means the button no longer clears its former group.
		/// </summary>
		private static void UnregisterButtonFromGroup(string groupName, ToggleButton element) {
			lock (groupNameToElements) {
				groupNameToElements[groupName].Remove(element);
			}

			element.Checked -= ToggleButtonChecked;
			element.Unchecked -= ToggleButtonUnchecked;
		}

		private static void ToggleButtonChecked(object sender, RoutedEventArgs e) {
			var control = (ToggleButton)sender;
			UpdateIsCheckedForButtonsInGroup(control);
		}

		private static void ToggleButtonUnchecked(object sender, RoutedEventArgs e) {
			var control = (ToggleButton)sender;
			UpdateIsCheckedForButtonsInGroup(control);
		}

		/// <summary>
		/// Both Checked and Unchecked clear every other button of the group to null, so at most one
		/// button in a group holds a direction. Setting a sibling to null raises Indeterminate
		/// rather than Checked or Unchecked, so this does not recurse. The group is copied under
		/// the lock used by Register and Unregister.
		/// </summary>
		private static void UpdateIsCheckedForButtonsInGroup(ToggleButton currentSortingButton) {
			List<ToggleButton> commonButtons;
			lock (groupNameToElements) {
				commonButtons = groupNameToElements[GetGroupName(currentSortingButton)].ToList();
			}
			foreach (var button in commonButtons.Where(btn => btn != currentSortingButton)) {
				button.IsChecked = null;
			}
		}

		/// <summary>
		/// Private tracker that binds one grouped button to a sort. The static constructor declares
		/// which button properties each derived value depends on, so the base recomputes Path,
		/// CustomComparer, TrackChanges and Collection when any listed property changes.
		/// </summary>
		private sealed class SortingTracker : SortingTrackerBase<SortingTracker> {
			static SortingTracker() {
				itemsSourcePropertyWrapper = DependencyPropertyWrapper.GetWrapperFor(SourceProperty);

				// Path from a tracker to its button; the attached properties below are read
				// through it.
				ObjectPath.LinearPath thisPath = ObjectPath.Create<SortingTracker>(st => st.button);
				tracker.AddDependency(PathPropertyKey, st => st.GetObjectPath(),
					thisPath.Combine(NamespacesProperty),
					thisPath.Combine(SortingDataPathsProperty),
					thisPath.Combine(AssemblyNameProperty));
				tracker.AddDependency(CustomComparerPropertyKey, st => st.GetCustomComparer(),
					thisPath.Combine(ToggleButton.IsCheckedProperty),
					thisPath.Combine(PropertyPathProperty),
					thisPath.Combine(ComparerProperty));
				tracker.AddDependency(TrackChangesPropertyKey, st => st.button.IsVisible,
					thisPath.Combine(UIElement.IsVisibleProperty));
				// Collection is non-null only while a path exists, the button has a direction, it
				// is visible and in a named group. Hiding the button or setting IsChecked to null
				// therefore stops tracking collection changes.
				tracker.AddDependency(CollectionPropertyKey, st => st.GetCollection(),
					ObjectPath.CreatePath(PathProperty),
					ObjectPath.CreatePath(TrackChangesProperty),
					thisPath.Combine(ToggleButton.IsCheckedProperty),
					thisPath.Combine(GroupNameProperty),
					ObjectPath.CreatePath(ViewProperty));
			}

			private readonly ToggleButton button;

			/// <summary>
			/// The initial view comes from the current Source value, and later changes arrive
			/// through the wrapper. Register comes last so the dependencies are computed once
			/// button and view are set.
			/// </summary>
			internal SortingTracker([NotNull] ToggleButton button) {
				this.button = button;

				itemsSourcePropertyWrapper.AddValueChanged(button, ItemsSourcePropertyChanged);
				SetViewFromItemsSource(GetSource(button));

				tracker.Register(this);
			}

			internal ToggleButton Button {
				get { return button; }
			}

			protected override string GetAssemblyName() {
				return DynamicSortings.GetAssemblyName(button);
		    }

			protected override string GetNamespaces() {
				return DynamicSortings.GetNamespaces(button);
		    }

			protected override string GetSortingDataPaths() {
				return DynamicSortings.GetSortingDataPaths(button);
		    }

			/// <summary>
			/// IsChecked true means ascending, false means descending, null means this button does
			/// not sort. A non-null PropertyPath takes precedence over the Comparer delegate, even
			/// when both are set.
			/// </summary>
			private IComparer GetCustomComparer() {
				Boolean? isChecked = button.IsChecked;
				if (!isChecked.HasValue) 
					return null;

				// The direction could only be null when IsChecked is null, which the previous line
				// has already ruled out.
				var direction = (button.IsChecked.Value ? ListSortDirection.Ascending : ListSortDirection.Descending);
				string propertyPath = GetPropertyPath(button);
				// An empty path is not null, so it still selects a property comparer.
				if (propertyPath != null) {
					if (direction != ListSortDirection.Descending)
						return new AscendingPropertyComparer(propertyPath);
	                
					return new DescendingPropertyComparer(propertyPath);
				}

				Func<object, object, int> comparer = GetComparer(button);
				// With neither a path nor a delegate the button sorts nothing even when it is
				// checked.
				if (comparer == null)
					return null;

				if (direction != ListSortDirection.Descending) {
					return new AscendingComparer(comparer);
				}
            	
				return new DescendingComparer(comparer);
			}

			private INotifyCollectionChanged GetCollection() {
				// Each of these yields null, which the base receives as "no collection to follow".
				if (Path == null || !button.IsChecked.HasValue || !TrackChanges)
					return null;

				var groupName = GetGroupName(button);
				var view = View;
				// Without a group name or a view there is no collection to follow, even when a
				// direction is set.
				if (groupName.IsNullOrEmpty() || view == null)
					return null;

				// A source collection that does not raise change notifications gives null, so
				// sorting is not refreshed when it changes.
				return view.SourceCollection as INotifyCollectionChanged;
			}
		}
	}
}
