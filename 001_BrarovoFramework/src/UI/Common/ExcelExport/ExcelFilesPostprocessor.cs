using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DevExpress.XtraGrid.Views.Grid;
using log4net;
using NPOI.HSSF.UserModel;

namespace Brarovo.Framework.UI.Common.ExcelExport
{
	/// <summary>
	/// Доводит записанные файлы экспорта: ставит над строками заголовок отчёта и его детали, затем
	/// открывает файлы в Excel или, если его нет, в программе, связанной с файлами .xls.
	/// </summary>
	internal static class ExcelFilesPostprocessor
	{
		private static readonly ILog Log = LogManager.GetLogger(typeof(ExcelFilesPostprocessor));

		internal static void ProcessFiles(List<string> files, GridView view, ExportParams exportParams)
		{
			for (int i = 0; i < files.Count; i++)
			{
				int sheet = Math.Min(i, (exportParams.ReportsCaptions?.Count ?? 1) - 1);
				InsertCaption(files[i], exportParams.ReportsCaptions?.ElementAtOrDefault(sheet),
					exportParams.ReportsCaptionDetails?.ElementAtOrDefault(sheet));
			}
			if (!exportParams.ShowExcel)
			{
				return;
			}
			if (!ExcelHelper.ExcelInstalled())
			{
				OpenXlsFilesWithoutExcel(files);
				return;
			}
			using (var excel = new ExcelHelper(false))
			{
				var app = excel.GetOfficeObject();
				foreach (var file in files)
				{
					var workbook = excel.LoadFile(app, file, false);
					foreach (var processor in exportParams.AdditionalProcessors ?? Enumerable.Empty<IWorkbookPostProcessor>())
					{
						processor.ProcessSheet(app, workbook);
					}
				}
				OfficeHelper.SetObjectVisible(app, true);
			}
		}

		/// <summary>
		/// Открывает файлы в программе, связанной с ними в системе.
		/// </summary>
		internal static void OpenXlsFilesWithoutExcel(IEnumerable<string> files)
		{
			foreach (var file in files)
			{
				try
				{
					Process.Start(new ProcessStartInfo(file) { UseShellExecute = true });
				}
				catch (Exception e)
				{
					Log.Error("Cannot open " + file, e);
				}
			}
		}

		/// <summary>
		/// Сдвигает строки листа вниз и пишет над ними заголовок, детали и пустую строку.
		/// </summary>
		private static void InsertCaption(string file, string caption, IList<string> details)
		{
			if (string.IsNullOrEmpty(caption) && (details == null || details.Count == 0))
			{
				return;
			}
			var lines = new[] { caption ?? "" }.Concat(details ?? new string[0]).ToList();
			HSSFWorkbook workbook;
			using (var stream = File.OpenRead(file))
			{
				workbook = new HSSFWorkbook(stream);
			}
			var sheet = workbook.GetSheetAt(0);
			sheet.ShiftRows(0, sheet.LastRowNum, lines.Count + 1);
			for (int i = 0; i < lines.Count; i++)
			{
				sheet.CreateRow(i).CreateCell(0).SetCellValue(lines[i]);
			}
			using (var stream = File.Create(file))
			{
				workbook.Write(stream);
			}
		}
	}
}
