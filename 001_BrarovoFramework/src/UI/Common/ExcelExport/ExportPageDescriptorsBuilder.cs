using System;
using System.Collections.Generic;
using DevExpress.XtraGrid.Views.Grid;

namespace Brarovo.Framework.UI.Common.ExcelExport
{
	/// <summary>
	/// Делит строки таблицы на страницы, каждая из которых пишется в свой файл: лист .xls вмещает
	/// 65536 строк, и часть из них занимают заголовок отчёта и шапка таблицы.
	/// </summary>
	internal static class ExportPageDescriptorsBuilder
	{
		internal const int MaxRowsPerPage = 65000;

		internal static IList<ExportPageDescriptor> BuildDescriptors(GridView view, ExportParams exportParams, out ExportMode mode)
		{
			mode = view.RowCount > MaxRowsPerPage ? ExportMode.FlatPaging : ExportMode.Simple;
			var descriptors = new List<ExportPageDescriptor>();
			for (int first = 0; first < view.RowCount; first += MaxRowsPerPage)
			{
				descriptors.Add(new ExportPageDescriptor(first, Math.Min(MaxRowsPerPage, view.RowCount - first)));
			}
			return descriptors;
		}
	}
}
