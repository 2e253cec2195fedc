/*
 * Runs a grid export to Excel on the export thread's message loop. When the form loads, DoExport
 * adjusts the hidden grid before any data is bound: it can swap in a banded view, attaches the
 * progress handler and the event delegates passed in ExportParams, restores the saved layout, and
 * reapplies column tags and format providers. It then binds each data list in turn, widens its
 * columns, and calls InnerExportToExcel, which writes one xls file per page descriptor. File names
 * are collected in one shared list so that no two files get the same name. The descriptor fields
 * set in InnerExportToExcel are read by ExportProgressHandler to map each file's progress onto one
 * overall bar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Grid;
using System.IO;
using DevExpress.Utils;
using DevExpress.XtraGrid.Export;
using System.Resources;
using System.Threading;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using Brarovo.Framework.Common;

namespace Brarovo.Framework.UI.Common.ExcelExport
{
	internal class ExcelExportHelperDummyForm : Form
	{
		#region Fields

		/// <summary>
		/// Upper limit when widening a column to its best width. A column that is already wider
		/// keeps its width: width 600 and best 700 give Max(600, Min(700, 500)) = 600.
		/// </summary>
		private const int MAX_BESTFIT_WIDTH = 500;

		/// <summary>
		/// Значение надбавки к ширине колонки, необходимое для выравнования
		/// ширины колонки в гриде и в Excel.
		/// </summary>
		private const int EXCEL_FONT_SHIFT_DELTA = 50;

		/// <summary>
		/// Starts at -1 so that the first reported position of 0 or more counts as a change.
		/// </summary>
		private int curProgressPosition = -1;
		/// <summary>
		/// The index, count and share of the page descriptor being exported. InnerExportToExcel
		/// sets them and ExportProgressHandler reads them.
		/// </summary>
		private int descrInd;
		private int descrCount;
		private int positionsForDescriptor;
		#endregion

		#region Constructor of dummy form

		public ExcelExportHelperDummyForm(ExportParams exportParams)
		{
			if (exportParams == null)
				throw new BrarovoException("Export params must be defined");
			ExportParams = exportParams;

			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// After disposal ExportParams is null, so DoExport would throw BrarovoException.
				ExportParams = null;
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Form/Component events

		private void excelExportHelperDummyForm_Load(object sender, EventArgs e)
		{
			// Максимизируем окно.
			Width = Screen.PrimaryScreen.Bounds.Width;
			Height = Screen.PrimaryScreen.Bounds.Height;

			// DoExport closes the form in its finally block, so the message loop ends once Load
			// returns.
			DoExport();
		}

		#endregion

		#region Properties
		/// <summary>
		/// Набор объектов передаваемых пользователем
		/// </summary>
		internal ExportParams ExportParams { get; private set; }

		#endregion

		/// <summary>
		/// Recursively finds the lowest free suffix; null means the bare name is free. If the list
		/// holds "a.xls" and "a.xls_1", the index goes null, then 1, then 2. The suffix is appended
		/// after the extension.
		/// </summary>
		private static void GetFileIndex(ICollection<string> generatedFilesNames, string fileName, ref int? fileIndex)
		{
			var curName = fileIndex == null ? fileName : fileName + '_' + fileIndex.Value;
			if (!generatedFilesNames.Contains(curName)) return;

			fileIndex = fileIndex == null ? 1 : fileIndex + 1;
			GetFileIndex(generatedFilesNames, fileName, ref fileIndex);
		}

		private static string GenerateNextFileName(string baseFileName, int page, ICollection<string> generatedFilesNames)
		{
			string fileName;
			if (page != -1)
			{
				var dir = Path.GetDirectoryName(baseFileName);
				var nameWithoutEx = Path.GetFileNameWithoutExtension(baseFileName);
				var extension = Path.GetExtension(baseFileName);
				// Page names take the form name_page.ext in the same folder, for example rep.xls with
				// page 2 gives rep_2.xls.
				fileName = Path.Combine(dir, nameWithoutEx + '_' + page + extension);
			}
			else
				fileName = baseFileName;

			// The chosen name is added to the list so that later calls in the same export skip it.
			int? index = null;
			GetFileIndex(generatedFilesNames, fileName, ref index);
			fileName = index == null ? fileName : fileName + '_' + index.Value;
			generatedFilesNames.Add(fileName);

			return fileName;
		}

		private void ExportProgressHandler(object sender, ProgressEventArgs e)
		{
			if (ExportParams.Progress == null)
				return;
			if (curProgressPosition != e.Position)
			{
				// Cancellation is checked only when the position changes. The thrown
				// OperationCanceledException leaves ExportToXls and aborts the whole export.
				ExportParams.CancellationTokenSource.Token.ThrowIfCancellationRequested();
				curProgressPosition = e.Position;
				// Within one file, the text phase maps onto 75..100 and the other phases onto
				// 0..75: position 40 gives 85 in the text phase and (40/4)*3 = 30 otherwise.
				int deltaForPosition = (e.Phase == ExportPhase.Text)
					? curProgressPosition / 4 + 75
					: (curProgressPosition / 4) * 3;
				// Shifts the value into the current descriptor's share: with 4 descriptors,
				// descrInd 2 and a value of 30, the bar shows 2*25 + 30/4 = 57.
				deltaForPosition = descrInd * positionsForDescriptor + deltaForPosition / descrCount;

				ExportParams.Progress.SetProgress(deltaForPosition);
			}
		}

		private void InnerExportToExcel(ICollection<string> generatedFilesNames)
		{
			if (ExportParams.Progress != null)
				ExportParams.Progress.SetProgress(0);

			var view = (GridView)gridExportDummy.MainView;

			if (ReferenceEquals(view, null))
				return;

			ExportMode modeSetting;
			var descriptors = ExportPageDescriptorsBuilder.BuildDescriptors(view, ExportParams, out modeSetting);

			// Never 0, so the division in ExportProgressHandler is safe; with no descriptors the
			// loop simply writes nothing.
			descrCount = descriptors.Count == 0 ? 1 : descriptors.Count;
			positionsForDescriptor = 100 / descrCount;
			descrInd = 0;

			foreach (var descriptor in descriptors)
			{
				ExportParams.CancellationTokenSource.Token.ThrowIfCancellationRequested();

				#region Export to excel
				// A single descriptor keeps the base name; otherwise pages are numbered from
				// descrInd, starting at 0.
				var fileName = GenerateNextFileName(ExportParams.ExportFileName,
												    descriptors.Count == 1 ? -1 : descrInd,
												    generatedFilesNames);

				// Очищаем ранее отображенные строки.
				view.ClearSelection();
				descriptor.SelectRows(view);

				// In any mode other than Simple, only the rows selected by the descriptor are
				// written.
				view.OptionsPrint.PrintSelectedRowsOnly = !(modeSetting == ExportMode.Simple);
				// When this static flag is off, the detail options stay as the restored layout
				// left them.
				if (ExcelExportHelper.ExpandDetails)
				{
					view.OptionsPrint.ExpandAllDetails = true;
					view.OptionsPrint.PrintDetails = true;
				}

				view.OptionsPrint.PrintHorzLines = true;   // Создание сетки таблицы.
				view.OptionsPrint.PrintVertLines = true;   // Создание сетки таблицы.
				view.OptionsPrint.ShowPrintExportProgress = false;
				view.OptionsPrint.UsePrintStyles = false;

				view.ExportToXls(fileName);

				descrInd++;
				#endregion
			}
		}

		internal void DoExport()
		{
			if (ExportParams == null)
				throw new BrarovoException("Internal error: not defined ExportParams");
			try
			{
				// The layout was saved from a banded source view, so it is restored into a view of
				// the same kind.
				if (ExportParams.IsBandedGridView)
				{
					var tmp = new BandedGridView(gridExportDummy);
					gridExportDummy.ViewCollection.Add(tmp);
					gridExportDummy.MainView = tmp;
				}
				var view = (GridView)gridExportDummy.MainView;

				if (ReferenceEquals(view, null))
					return;

				view.ExportProgress += ExportProgressHandler;
				if (ExportParams.CustomSortDelegate != null)
					view.CustomColumnSort += ExportParams.CustomSortDelegate;
				if (ExportParams.UnboundDataDelegate != null)
					view.CustomUnboundColumnData += ExportParams.UnboundDataDelegate;
				if (ExportParams.CellStyleDelegate != null)
					view.RowCellStyle += ExportParams.CellStyleDelegate;
				if (ExportParams.CustomSummaryDelegate != null)
					view.CustomSummaryCalculate += ExportParams.CustomSummaryDelegate;

				if (ExportParams.LayoutSettings != null)
					view.RestoreLayoutFromStream(ExportParams.LayoutSettings,
												 OptionsLayoutBase.FullLayout);

				object tagBase;
				IFormatProvider formatProvider;
				// Columns are matched by name; a column with no entry keeps its tag and format.
				foreach (GridColumn column in view.Columns)
				{
					if (ExportParams.ColumnsTags.TryGetValue(column.Name, out tagBase))
						column.Tag = tagBase;
					if (ExportParams.ColumnsFormatProviders.TryGetValue(column.Name, out formatProvider))
						column.DisplayFormat.Format = formatProvider;
				}
				
				var generatedFilesNames = new List<string>();
				foreach (IList gridData in ExportParams.GridData) 
				{
					gridExportDummy.DataSource = gridData;

					view.OptionsView.ColumnAutoWidth = false;
					int width;
					int bestWidth;
					foreach (GridColumn col in view.Columns)
						if (col.Visible)
						{
							width = col.Width;
							// The delta is added before comparing: width 100 and best width 200
							// give 250, so the column becomes Max(100, Min(250, 500)) = 250.
							// Columns of width 0 are left unchanged.
							bestWidth = col.GetBestWidth() + EXCEL_FONT_SHIFT_DELTA;

							// Не делаем колонки, ширина которых 0, шире, чем MAX_BESTFIT_WIDTH
							if (width != 0 && bestWidth > width)
								col.Width = Math.Max(width, Math.Min(bestWidth, MAX_BESTFIT_WIDTH));
						}

					view.ExpandAllGroups();
					view.OptionsSelection.MultiSelect = true;

					// The same name list is passed for every data list, so files from later lists
					// get new names instead of reusing earlier ones.
					InnerExportToExcel(generatedFilesNames);
				}

					gridExportDummy.DataSource = null;

				if (ExportParams.CustomSortDelegate != null)
					view.CustomColumnSort -= ExportParams.CustomSortDelegate;
				if (ExportParams.UnboundDataDelegate != null)
					view.CustomUnboundColumnData -= ExportParams.UnboundDataDelegate;
				if (ExportParams.CellStyleDelegate != null)
					view.RowCellStyle -= ExportParams.CellStyleDelegate;
				if (ExportParams.CustomSummaryDelegate != null)
					view.CustomSummaryCalculate -= ExportParams.CustomSummaryDelegate;

				ExcelFilesPostprocessor.ProcessFiles(generatedFilesNames, view, ExportParams);
				// InternalExportToExcel returns this list once the task ends.
				ExportParams.ExportedFilesName = generatedFilesNames;

				if (ExportParams.Progress != null)
				{
					ExportParams.Progress.SetProgress(100);
					ExportParams.Progress.CloseProgress();
				}
			}
			catch (Exception)
			{
				// The progress form is closed before rethrowing so that the waiting dialog does
				// not stay open.
				if (ExportParams.Progress != null)
					ExportParams.Progress.CloseProgress();
				throw;
			}
			finally
			{
				// Runs on success, cancellation and failure alike, closing the form that
				// Application.Run is running.
				Close();
			}
		}

		#region Код, созданный дизайнером форм. НЕ ИЗМЕНЯТЬ.
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private readonly IContainer components;
		private BrarovoGridView gridExportDummyView;
        internal DevExpress.XtraGrid.GridControl gridExportDummy;

		/// <summary>
		/// Обязательный метод для поддержки конструктора - не изменяйте
		/// содержимое данного метода при помощи редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExcelExportHelperDummyForm));
            this.gridExportDummy = new DevExpress.XtraGrid.GridControl();
            this.gridExportDummyView = new BrarovoGridView();
            ((System.ComponentModel.ISupportInitialize)(this.gridExportDummy)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridExportDummyView)).BeginInit();
            this.SuspendLayout();
            // 
            // gridExportDummy
            // 
            resources.ApplyResources(this.gridExportDummy, "gridExportDummy");
            this.gridExportDummy.MainView = this.gridExportDummyView;
            this.gridExportDummy.Name = "gridExportDummy";
            this.gridExportDummy.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridExportDummyView});
            // 
            // gridExportDummyView
            // 
            this.gridExportDummyView.AllowCopy = false;
            this.gridExportDummyView.AllowCut = false;
            this.gridExportDummyView.AllowPaste = false;
            this.gridExportDummyView.GridControl = this.gridExportDummy;
            this.gridExportDummyView.Name = "gridExportDummyView";
            this.gridExportDummyView.OptionsSelection.MultiSelect = true;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gridExportDummy);
            this.Name = "ExcelExportHelperDummyForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.excelExportHelperDummyForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridExportDummy)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridExportDummyView)).EndInit();
            this.ResumeLayout(false);
		}
		#endregion

	}
}
