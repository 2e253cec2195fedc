/*
 * Drives Excel over COM through dynamic late binding, with no compile-time Excel types. An
 * instance creates one Excel application on first use and reuses it. The static helpers take the
 * application, workbook or sheet as plain objects and act on them directly. Workbook and sheet
 * indexes follow Excel's COM collections, which start at 1.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Brarovo.Framework.UI.Common.ExcelExport
{
	/// <summary>
	/// Excel, управляемый по COM (позднее связывание). Есть ли Excel, решает реестр COM.
	/// </summary>
	public sealed class ExcelHelper : IDisposable
	{
		private const string ProgId = "Excel.Application";
		private readonly bool visible;
		/// <summary>
		/// Created by the first GetOfficeObject call and reused after that; Dispose only clears
		/// this reference.
		/// </summary>
		private dynamic application;

		public ExcelHelper(bool visible)
		{
			this.visible = visible;
		}

		/// <summary>
		/// Культура, в которой Excel принимает числа и формулы.
		/// </summary>
		public static CultureInfo CurrentCulture => CultureInfo.CurrentCulture;

		public static bool ExcelInstalled()
		{
			try
			{
				// A ProgID missing from the COM registry gives null, and any exception during the
				// lookup also counts as no Excel.
				return Type.GetTypeFromProgID(ProgId) != null;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public object GetOfficeObject()
		{
			if (application == null)
			{
				application = Activator.CreateInstance(Type.GetTypeFromProgID(ProgId));
				// The constructor's visibility is applied only here, when the application is
				// created.
				application.Visible = visible;
			}
			return application;
		}

		public object LoadFile(object app, string path, bool readOnly) => ((dynamic)app).Workbooks.Open(path, ReadOnly: readOnly);

		public object OpenFile(string path, bool readOnly, bool show)
		{
			var app = GetOfficeObject();
			// The opened workbook is not returned; callers reach it through the application's
			// Workbooks.
			LoadFile(app, path, readOnly);
			((dynamic)app).Visible = show;
			return app;
		}

		/// <summary>
		/// Alerts are turned off so that SaveAs can replace an existing file without a prompt, then
		/// turned back on.
		/// </summary>
		public void SaveChanges(object app, object workbook, string path)
		{
			((dynamic)app).DisplayAlerts = false;
			((dynamic)workbook).SaveAs(path);
			((dynamic)app).DisplayAlerts = true;
		}

		/// <summary>
		/// Quits Excel and releases the COM reference, which sets the caller's variable to null;
		/// the null-conditional call skips Quit when app is null.
		/// </summary>
		public void CloseOfficeObj(ref object app)
		{
			((dynamic)app)?.Quit();
			OfficeHelper.ReleaseComReference(ref app);
		}

		public static void SetUserControl(object app, bool value) => ((dynamic)app).UserControl = value;

		/// <summary>
		/// Переносит листы всех открытых книг в первую и закрывает остальные.
		/// </summary>
		public static void MergeWorkbooks(object app, bool closeMerged)
		{
			dynamic workbooks = ((dynamic)app).Workbooks;
			dynamic first = workbooks[1];
			// Goes from the last workbook down to the second, so closing a book does not shift the
			// indexes still to visit. Only each book's first sheet is copied. With 3 books, book
			// 3's sheet goes after book 1's last sheet, then book 2's sheet goes after that.
			for (int i = workbooks.Count; i > 1; i--)
			{
				dynamic book = workbooks[i];
				book.Worksheets[1].Copy(After: first.Worksheets[first.Worksheets.Count]);
				if (closeMerged)
				{
					book.Close(false);
				}
			}
		}

		public static void ActivateFirstSheet(object app) => GetSheet(GetFirstWorkbook(app), 1).Activate();

		public static dynamic GetFirstWorkbook(object app) => ((dynamic)app).Workbooks[1];

		public static dynamic GetSheet(object workbook, int index) => ((dynamic)workbook).Worksheets[index];

		public static void AutofitColumns(object app, object sheet) => ((dynamic)sheet).UsedRange.Columns.AutoFit();

		public static void AutofitRows(object app, object sheet) => ((dynamic)sheet).UsedRange.Rows.AutoFit();

		/// <summary>
		/// Zoom has to be false for FitToPagesWide to apply, so the sheet prints one page wide.
		/// </summary>
		public static void PerformAutoScale(object app, object sheet)
		{
			((dynamic)sheet).PageSetup.Zoom = false;
			((dynamic)sheet).PageSetup.FitToPagesWide = 1;
		}

		public static void ActivateFirstCell(object sheet) => ((dynamic)sheet).Range["A1"].Select();

		/// <summary>
		/// Вставляет над таблицей заголовок, его детали и пустую строку.
		/// </summary>
		public static void InsertCaption(object app, object sheet, string caption, List<string> details)
		{
			dynamic target = sheet;
			// Inserts details.Count + 2 rows at the top: one for the caption, one per detail, and
			// a blank row. With 2 details, A1 holds the caption, A2 and A3 hold the details, and
			// row 4 stays empty. details must not be null.
			for (int i = 0; i < details.Count + 2; i++)
			{
				target.Rows[1].Insert();
			}
			target.Cells[1, 1].Value = caption;
			for (int i = 0; i < details.Count; i++)
			{
				target.Cells[i + 2, 1].Value = details[i];
			}
		}

		public void Dispose()
		{
			// Excel is not quit here; CloseOfficeObj does that.
			application = null;
		}
	}
}
