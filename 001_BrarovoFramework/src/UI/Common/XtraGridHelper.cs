using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DevExpress.Data;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using System.Windows.Forms;

namespace Brarovo.Framework.UI.Common
{
	/// <summary>
	/// Row helpers for grouped GridView instances. Group rows have negative handles and data rows
	/// non-negative ones. Every public method except SetEnumLookupForColumn locks on the type, so
	/// calls from different threads run one at a time.
	/// </summary>
	public static class XtraGridHelper
	{
		/// <summary>
		/// Sentinel returned by GetParentRowHandle when a row has no parent group. The ancestor
		/// walk in BuildHeaderRowsFromView stops on it.
		/// </summary>
		public const int BAD_ROW_INDEX = int.MinValue;

		/// Данная функция возвращает индекс первой строки с данными (DataRow)
		/// для указанной группы (GroupRow).
		[MethodImpl(MethodImplOptions.Synchronized)]
		public static int GetFirstDataRowForGroup(GridView view, int groupRowInd) {
		    if (view.IsDataRow(groupRowInd))
		        return groupRowInd;
		    // Descends through the first child at each level until a data row is reached. On an
		    // ungrouped view the first check returns at once.
		    return GetFirstDataRowForGroup(view, view.GetChildRowHandle(groupRowInd, 0));
		}

		/// <summary>
		/// Функция получает из указанного <paramref name="view"/> дерево групп-предков
		/// для указанной строки (<paramref name="dataRowInd"/> должен быть индексом DataRow).
		/// </summary>
		/// <param name="view">Грид, дерево групп которого создается.</param>
		/// <param name="dataRowInd">Индекс строки данных, для которой создается дерево групп.
		/// Важно: <paramref name="dataRowInd"/> ДОЛЖЕН быть индексом DataRow, функция выдаст
		/// некорректное дерево при любом другом типе строки.</param>
		/// <param name="headerRows">Дерево групп для строки <paramref name="dataRowInd"/>.</param>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public static void BuildHeaderRowsFromView(GridView view, int dataRowInd, List<int> headerRows)
		{
			// Without grouping there are no ancestors, and a group handle would produce a wrong
			// chain, so the list is left untouched.
			if (view.GroupedColumns.Count == 0 || !view.IsDataRow(dataRowInd))
				return;

		    // Inserting at index 0 leaves the list ordered from the top-level group down to the
		    // immediate parent.
		    for (int row = view.GetParentRowHandle(dataRowInd); row != BAD_ROW_INDEX; row = view.GetParentRowHandle(row))
				headerRows.Insert(0, row);
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public static bool IsOutOfRangeRow(GridView view, int rowInd) {
		    return !view.DataController.IsValidControllerRowHandle(rowInd);
		}

		/// <summary>
		/// Counts the group row itself plus every row below it. For example, a group holding two
		/// subgroups of 3 and 4 data rows gives 1 + (3+1) + (4+1) = 10.
		/// </summary>
		private static int CalcAllRowsCountInGroup(GridView view, int rowInd)
		{
			int childHandle = view.GetChildRowHandle(rowInd, 0);
			int childCount = view.GetChildRowCount(rowInd);

            // Children of one group are all of the same kind, so checking the first child decides
            // the whole level.
            if (view.IsDataRow(childHandle))
				return childCount + 1;

			int curChildRows = 1;
			for (int i = 0; i < childCount; ++i)
				curChildRows += CalcAllRowsCountInGroup(view, view.GetChildRowHandle(rowInd, i));
			return curChildRows;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public static int CalcAllRowsCount(GridView view, int rowInd)
		{
			// An ungrouped view counts the single row on its own.
			if (view.GroupedColumns.Count == 0)
				return 1;

			// A data row is replaced by its parent group, so the count covers the whole
			// bottom-level group that contains it.
			if (view.IsDataRow(rowInd))
				rowInd = view.GetParentRowHandle(rowInd);

			return CalcAllRowsCountInGroup(view, rowInd);
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public static int GetGroupRow(GridView view, int rowInd)
		{
		    return view.IsGroupRow(rowInd) ? rowInd : view.GetParentRowHandle(rowInd);
		}

		/// <summary>
		/// Данная функция возвращает строку данных с наибольшим индексом.
		/// </summary>
		/// <param name="view">Грид, в котором чем ищется строка.</param>
		/// <returns>Индекс строки данных с наибольшим индексом, либо -1, если таких строк нет.</returns>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public static int GetLastDataRowIndInGrid(GridView view) {
		    // Without grouping, every visible row is a data row. With RowCount 0 this returns -1.
		    if (view.GroupedColumns.Count == 0)
		        return view.RowCount - 1;
		    // With grouping, the walk moves back past trailing group rows; with no data row it
		    // ends at -1.
		    int workingInd = view.RowCount - 1;
		    while (workingInd >= 0 && !view.IsDataRow(workingInd))
		        --workingInd;
		    return workingInd;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public static bool IsBottomLevelGroup(GridView view, int groupRowInd)
		{
		    if (!view.IsGroupRow(groupRowInd))
		        return false;
		    // A group counts as bottom-level when its first child is a data row.
		    int childRowHandle = view.GetChildRowHandle(groupRowInd, 0);
		    return view.IsDataRow(childRowHandle);
		}

		/// <summary>
		/// Данная функция возвращает последнюю в порядке обхода "в глубину" группу, у
		/// которой дети представляют собой строки с данными.
		/// </summary>
		/// <param name="view">Грид, в котором ищется строку.</param>
		/// <param name="groupRowInd">Индекс стартовой группы.</param>
		/// <returns>Индекс группы.</returns>
		private static int GetLastBottomLevelGroup(GridView view, int groupRowInd)
		{
		    // Recurses along the last child at each level, so the search ends at the deepest,
		    // right-most bottom-level group.
		    if (IsBottomLevelGroup(view, groupRowInd))
		        return groupRowInd;

		    int childrenCount = view.GetChildRowCount(groupRowInd);
		    return GetLastBottomLevelGroup(view, view.GetChildRowHandle(groupRowInd, childrenCount - 1));
		}

		/// <summary>
		/// Данная функция расширяет диапазон строк с данными, до размера
		/// ближайшей группы, в которой находится одна из этих строк.
		/// </summary>
		/// <param name="view">Грид, в котором ищутся строки.</param>
		/// <param name="startDataRow">Индекс первой строки с данными. В случае успеха: первая
		/// строка с данными в интервале строк с данными.</param>
		/// <param name="endDataRow">Индекс последней строки с данными. В случае успеха: первая
		/// строка с данными в интервале строк с данными.</param>
		/// <remarks>В случае группировки строки данных располагаются по дереву.
		/// Данная функция расширяет интервал строк с данными, до интервала его представляющего.</remarks>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public static void GetDataRowBoundsForGroupMode(GridView view, ref int startDataRow,
													    ref int endDataRow)
		{
			// Определяем тип последней строки.
			// Важно - если последней строкой является строка данных, то условия
			// в данном и в следующих блоках не сработают.
			int bottomInd = GetGroupRow(view, startDataRow);

			// A bottom-level group expands the range to exactly its own first and last data rows.
			if (IsBottomLevelGroup(view, bottomInd))
			{
				// Если последней строкой является строка группы, дети которой
				// представляют собой строки с данными, то обновляем значения ссылок
				// на первую и последнюю ее детей.
				int childrenNum = view.GetChildRowCount(bottomInd);
				// Child handles come from the group itself, so both bounds stay inside the same
				// group.
				startDataRow = view.GetChildRowHandle(bottomInd, 0);
				endDataRow = view.GetChildRowHandle(bottomInd, childrenNum - 1);
			}
			else
			{
				// В противном случае мы имеем дело с группой строк с данными, однако,
				// каждая из них может быть представлена набором групп. Необходимо обновить
				// ссылку на первую строку с данными, причем так, чтобы она переместилась
				// выше по дереву на уровень, включающий в себя группу-предок временной
				// последней строки данных. Аналогичным образом обновляем ссылку на последнюю
				// строку с данными.
                startDataRow = GetFirstDataRowForGroup(view, bottomInd);
				// A higher-level group spans from its first descendant data row to the last data
				// row of its right-most bottom-level group.
				int lastGroup = GetLastBottomLevelGroup(view, bottomInd);
				// The last child of a bottom-level group is always a data row.
				endDataRow = view.GetChildRowHandle(lastGroup, view.GetChildRowCount(lastGroup) - 1);
			}
		}

		/// <summary>
		/// Эта процедура устанавливает для колонки <paramref name="clmn"/> ссылку
		/// на тип-перечисление <paramref name="enumType"/>
		/// </summary>
		/// <param name="clmn">Колонка.</param>
		/// <param name="enumType">Тип-перечисление.</param>
		/// <remarks>По умолчанию, DevExpress не позволяет указывать enum-
		/// тип как ссылку для колонки. Эта процедура решает данную проблему - она создает
		/// для <paramref name="clmn"/> ссылку на редактор ColumnEdit, содержащий в себе
		/// предложенное перечисление <paramref name="enumType"/>, а также задает
		/// описания для каждого пункта перечисления.</remarks>
		public static void SetEnumLookupForColumn(GridColumn clmn, Type enumType)
		{
			// Создаем ссылку на столбец внутренний редактор (для ускорения, если уже имеет
			// необходимый тип, используем существующий редактор).
			if (clmn.ColumnEdit == null || !(clmn.ColumnEdit is RepositoryItemImageComboBox))
				clmn.ColumnEdit = new RepositoryItemImageComboBox();

			// Устанавливаем содержимое ссылки.
			RepositoryItemImageComboBox oneEnumComboBox = (RepositoryItemImageComboBox)clmn.ColumnEdit;
			// Clearing first keeps a reused editor from holding items of a previous enum next to
			// the new ones.
			oneEnumComboBox.Items.Clear();  // Очищаем для гарантии, в большенстве случаев обычно пусто.
			oneEnumComboBox.Items.AddEnum(enumType);

			// Устанавливаем описания для пунктов перечисления.
			var imageList = oneEnumComboBox.SmallImages as ImageList;
			// AddEnum adds items in enum declaration order, so item position i is used as the
			// image index.
			for (int i = 0; i < oneEnumComboBox.Items.Count; ++i)
			{
			    var oneEnumItem = oneEnumComboBox.Items[i];

                // Так как для генерации изображений используется атрибут ImageIndex,
                // оно будет соответствовать номеру в перечислении.
                if (imageList != null && i < imageList.Images.Count)
			        oneEnumItem.ImageIndex = i;

			    // Each item is described by the name of its enum value.
			    oneEnumItem.Description = oneEnumItem.Value.ToString();
			}
		}
	}
}
