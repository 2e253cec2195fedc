using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Export;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Grid;
using Brarovo.Framework.Common;
using System.Linq;

namespace Brarovo.Framework.UI.Common.ExcelExport
{
	public class ExcelSheetInfo
	{
		public IList Data { get; set; }
		public string Caption { get; set; }
		public IList<string> CaptionDetails { get; set; }

		public ExcelSheetInfo()
		{
		}

		public ExcelSheetInfo(IList data, string caption, IList<string> captionDetails)
		{
			Data = data;
			Caption = caption;
			CaptionDetails = captionDetails;
		}
	}

	public static class ExcelExportHelper
	{
		/// <summary>
		/// Задача выполнения экспорта в Excel будет запускаться именно на этом
		/// провайдере задач, так как требуется, чтобы каждая задача выполнялась
		/// (поточно) в отдельном потоке
		/// </summary>
		private static readonly ThreadPerTaskScheduler exportTaskScheduler = new ThreadPerTaskScheduler();

		public static bool ExpandDetails = true;

		#region ExportToExcel

		/// <summary>
		/// Splits the sheet list into parallel lists of data, captions and details, matched by
		/// index.
		/// </summary>
		public static IList<string> ExportToExcel(string filename,
			GridView view, IList<ExcelSheetInfo> sheetsList, ExportModes modes, bool showExcel,
			IWin32Window parentWnd, bool showProgressForm, IEnumerable<IWorkbookPostProcessor> additionalProcessors)
		{
			return InternalExportToExcel(view, sheetsList.Select(sheet => sheet.Data).ToList(),
				filename, sheetsList.Select(sheet => sheet.Caption).ToList(), 
				sheetsList.Select(sheet => sheet.CaptionDetails).ToList(),
				showProgressForm, modes, showExcel, parentWnd, additionalProcessors);
		}

		/// <summary>
		/// Поиск статического поля-ключа события вверх по иерархии типов.
		/// </summary>
		private static FieldInfo GetKeyObjectField(Type type, string keyName)
		{
			if (type == null)
				return null;
			// Event key fields can be declared on a base class, so the search continues up the
			// type chain until the type is null.
			return type.GetField(keyName, BindingFlags.Static | BindingFlags.NonPublic) ??
			       GetKeyObjectField(type.BaseType, keyName);
		}

		/// <summary>
		/// Получить переопределенный обработчик события (если он установлен)
		/// </summary>
		private static object GetEventDelegate(System.ComponentModel.Component cmp, string keyName)
		{
			var keyField = GetKeyObjectField(cmp.GetType(), keyName);
			if (keyField == null)
				return null;
			var keyObj = keyField.GetValue(cmp);

			var events = (System.ComponentModel.EventHandlerList) cmp.GetType().InvokeMember("Events",
				BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.NonPublic,
				null, cmp, null);
			return events[keyObj];
		}

		/// <summary>
		/// Метод, выполняющий непосредственно экспорт
		/// <param name="view">Отображения таблицы</param>
		/// <param name="viewData">Экспортируемые данные таблицы</param>
		/// <param name="filename">Имя файла</param>
		/// <param name="reportsCaptions">Заголовки для каждой таблицы</param>
		/// <param name="reportsCaptionDetails">Заголовки деталей для каждой таблицы</param>
		/// <param name="showProgressForm">Нужно ли показывать прогресс-форму</param>
		/// <param name="modes">Режим экспорта</param>
		/// <param name="showExcel">показывать ли эксель</param>
		/// <param name="parentWnd">Окно, которое запустило эспорт</param>
		/// <param name="additionalProcessors">Постпроцессоры</param>
		/// </summary>
		private static IList<string> InternalExportToExcel(ColumnView view, ICollection<IList> viewData, 
			string filename, IList<string> reportsCaptions, IList<IList<string>> reportsCaptionDetails,
			bool showProgressForm, ExportModes modes, bool showExcel, IWin32Window parentWnd,
			IEnumerable<IWorkbookPostProcessor> additionalProcessors)
		{
			// No data or no visible columns means no export is attempted, and the result is null.
			if (!viewData.Any() || view.VisibleColumns.Count == 0)
				return null;

			MemoryStream gridLayoutSettings = null;

			//запонение информации о широчине и тегах колонок для последующего восстановления,
			//из-за того что происходит режим адаптации широчины колонок
			var settingsInfo = new Dictionary<string, object>();
			var formatProviders = new Dictionary<string, IFormatProvider>();
			if (view != null)
			{
				// The layout is copied into a stream so the export thread can rebuild the view on
				// its own grid control.
				gridLayoutSettings = new MemoryStream(1024); //памяти хватит даже на 100 колонок
				view.SaveLayoutToStream(gridLayoutSettings, OptionsLayoutBase.FullLayout);
				gridLayoutSettings.Position = 0;

				foreach (GridColumn column in view.Columns)
				{
					settingsInfo[column.Name] = column.Tag;
					formatProviders[column.Name] = column.DisplayFormat.Format;
				}
			}

			var selectedRowsInd = Int32.MinValue;

			bool isCorrectSelectedRows = (modes & ExportModes.SelectedOnly) == ExportModes.SelectedOnly;
			// Selected-only export is kept only for grouped views that have a selection. Otherwise
			// the flag is cleared from the modes.
			isCorrectSelectedRows &= view != null && view.GroupedColumns.Count > 0;
			
			if (isCorrectSelectedRows)
			{
				var selectedRows = view.GetSelectedRows();
				isCorrectSelectedRows = selectedRows != null && selectedRows.Length > 0;
				if (isCorrectSelectedRows)
					selectedRowsInd = selectedRows[0];
			}

			var formProgressBar = showProgressForm ? new ProgressBarForm() : null;
			var exportCancellation = new CancellationTokenSource();

			var exportParams = new ExportParams
			{
				LayoutSettings = gridLayoutSettings,
				CancellationTokenSource = exportCancellation,
				IsBandedGridView = view is BandedGridView,
				GridData = viewData,
				ReportsCaptions = reportsCaptions,
				ReportsCaptionDetails = reportsCaptionDetails,
				ExportFileName = filename,
				Modes = isCorrectSelectedRows ? modes : modes & ~ExportModes.SelectedOnly,
				SelectedRowInd = selectedRowsInd,
				ShowExcel = showExcel,
				Progress = formProgressBar,
				CustomSortDelegate = GetEventDelegate(view, "customColumnSort") as CustomColumnSortEventHandler, //с помощью рефлексии получаются переопределенные обработчики события
				UnboundDataDelegate = GetEventDelegate(view, "customUnboundColumnData") as CustomColumnDataEventHandler, //с помощью рефлексии получаются переопределенные обработчики события
				CellStyleDelegate = GetEventDelegate(view, "rowCellStyle") as RowCellStyleEventHandler, //с помощью рефлексии получаются переопределенные обработчики события
				CustomSummaryDelegate = GetEventDelegate(view, "customSummaryCalculate") as CustomSummaryEventHandler, //с помощью рефлексии получаются переопределенные обработчики события
				CustomColumnDisplayTextDelegate = GetEventDelegate(view, "customColumnDisplayText") as CustomColumnDisplayTextEventHandler,
				ColumnsTags = settingsInfo,
				ColumnsFormatProviders = formatProviders,
				AdditionalProcessors = additionalProcessors
			};
			// The factory runs on the custom scheduler, so the export runs on its own new thread.
			var exportTaskFactory = new TaskFactory(exportCancellation.Token, TaskCreationOptions.LongRunning,
			                                        TaskContinuationOptions.LongRunning, exportTaskScheduler);
			Task exportingTask = null;
			try
			{
				exportingTask = exportTaskFactory.StartNew(() => ExportTask(exportParams));
				// ShowDialog blocks here until the export closes the form or the user cancels it.
				if (formProgressBar != null && (formProgressBar.ShowDialog(parentWnd) == DialogResult.Cancel))
					exportCancellation.Cancel();
				exportingTask.Wait();

				if (formProgressBar != null)
					formProgressBar.CloseProgress();
			}

			catch (AggregateException ex)
			{
				// A single cancellation exception is swallowed, and the result is then null. Any
				// other failure is rethrown.
				if (ex.InnerExceptions.Count > 1 || !ex.InnerExceptions[0].GetType().IsSubclassOf(typeof(OperationCanceledException)))
					throw;
			}
			finally
			{
				if (gridLayoutSettings != null)
					gridLayoutSettings.Dispose();
				if (formProgressBar != null)
					formProgressBar.Dispose();
			}
			return exportParams.ExportedFilesName;
		}

		/// <summary>
		/// Задача экспорта, выполняется в ThreadPerTaskScheduler
		/// </summary>
		private static void ExportTask(ExportParams exportParam)
		{
			Exception unhandledException = null;
			// Exceptions caught by Application.Run on this thread are stored, then rethrown after
			// the loop so the task reports them.
			ThreadExceptionEventHandler threadExceptionHandler = (sender, e) => { unhandledException = e.Exception; }; 
			//Следущие три строки необходимы для корректного перехвата событий и исключений в приложении
			Application.ThreadException += threadExceptionHandler; // перехват исключения из потока.
			Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException, true);
			Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture = ExcelHelper.CurrentCulture;
			try
			{
				// Auto-install is turned off so no WinForms synchronization context is installed
				// on the export thread by Application.Run.
				WindowsFormsSynchronizationContext.AutoInstall = false;
				Application.Run(new ExcelExportHelperDummyForm(exportParam));
				if (unhandledException != null)
					throw unhandledException;
			}

			catch (OperationCanceledException)
			{
				throw;
			}
			catch (Exception)
			{
				if (exportParam.Progress != null)
					exportParam.Progress.CloseProgress();
				throw;
			}
			finally
			{
				Application.ThreadException -= threadExceptionHandler;
				// Ends this thread's message loop if it still runs. Once Application.Run has returned
				// there is none, and Mono would post the quit to the UI thread, ending its next dialog.
				if (Application.MessageLoop)
					Application.ExitThread();
			}
		}

		#endregion
	}
}
