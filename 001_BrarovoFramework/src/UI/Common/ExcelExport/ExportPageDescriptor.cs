/*
 * Holds one page's range of visible row indexes and selects those rows in a grid view, turning
 * each visible index into a row handle first.
 */
using System.Linq;
using DevExpress.XtraGrid.Views.Grid;

namespace Brarovo.Framework.UI.Common.ExcelExport
{
	/// <summary>
	/// Строки одной страницы экспорта.
	/// </summary>
	internal sealed class ExportPageDescriptor
	{
		private readonly int firstRow;
		private readonly int rowCount;

		internal ExportPageDescriptor(int firstRow, int rowCount)
		{
			this.firstRow = firstRow;
			this.rowCount = rowCount;
		}

		internal void SelectRows(GridView view)
		{
			foreach (var row in Enumerable.Range(firstRow, rowCount))
			{
				view.SelectRow(view.GetRowHandle(row));
			}
		}
	}
}
