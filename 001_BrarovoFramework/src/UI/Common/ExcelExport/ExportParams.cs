using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using DevExpress.Data;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace Brarovo.Framework.UI.Common.ExcelExport
{
	/// <summary>
	/// Что передаётся экспорту в Excel, который идёт в своём потоке, и что он возвращает.
	/// </summary>
	public class ExportParams
	{
		/// <summary>
		/// Добавлять ли к имени файла дату и время экспорта.
		/// </summary>
		public static bool ChangeFileName { get; set; }

		/// <summary>
		/// Имя файла с датой и временем перед расширением.
		/// </summary>
		public static string GetFileNameWithDateTime(string fileName)
		{
			return Path.Combine(Path.GetDirectoryName(fileName) ?? "",
				Path.GetFileNameWithoutExtension(fileName) + DateTime.Now.ToString("_yyyy-MM-dd_HH-mm-ss") + Path.GetExtension(fileName));
		}

		public MemoryStream LayoutSettings { get; set; }
		public CancellationTokenSource CancellationTokenSource { get; set; }
		public bool IsBandedGridView { get; set; }
		public ICollection<IList> GridData { get; set; }
		public IList<string> ReportsCaptions { get; set; }
		public IList<IList<string>> ReportsCaptionDetails { get; set; }
		public string ExportFileName { get; set; }
		public ExportModes Modes { get; set; }
		public int SelectedRowInd { get; set; }
		public bool ShowExcel { get; set; }
		public IProgressForm Progress { get; set; }
		public CustomColumnSortEventHandler CustomSortDelegate { get; set; }
		public CustomColumnDataEventHandler UnboundDataDelegate { get; set; }
		public RowCellStyleEventHandler CellStyleDelegate { get; set; }
		public CustomSummaryEventHandler CustomSummaryDelegate { get; set; }
		public CustomColumnDisplayTextEventHandler CustomColumnDisplayTextDelegate { get; set; }
		public Dictionary<string, object> ColumnsTags { get; set; }
		public Dictionary<string, IFormatProvider> ColumnsFormatProviders { get; set; }
		public IEnumerable<IWorkbookPostProcessor> AdditionalProcessors { get; set; }

		/// <summary>
		/// Записанные файлы.
		/// </summary>
		public IList<string> ExportedFilesName { get; set; }
	}
}
