// Stand-in for DevExpress (not available here): the grid of 001/UI. A GridControl shows its main view's
// visible columns over its data source (an IList) through a DataGridView; a view writes its rows, with a
// header row of column captions, to an .xls file through NPOI, raising its progress as it goes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Export;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraPrinting;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace DevExpress.XtraGrid
{
    public class GridControl : DataGridView, ISupportInitialize, IPrintable
    {
        private BaseView mainView;

        public GridControl()
        {
            AutoGenerateColumns = false;
            // Here only the view's columns are shown, and read-only; DevExpress creates columns
            // for every field when the view has none, and lets cells be edited by default.
            ReadOnly = true;
        }

        public BaseView MainView
        {
            get => mainView;
            set
            {
                mainView = value;
                ShowColumns();
            }
        }

        public BaseView DefaultView => MainView;

        public List<BaseView> ViewCollection { get; } = new List<BaseView>();

        public new object DataSource
        {
            get => base.DataSource;
            set
            {
                base.DataSource = value;
                ShowColumns();
            }
        }

        /// <summary>The rows that the user sees: the main view's visible columns.</summary>
        internal void ShowColumns()
        {
            Columns.Clear();
            foreach (var column in (mainView as ColumnView)?.VisibleColumns ?? new List<GridColumn>())
            {
                Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = column.FieldName, HeaderText = column.Caption, Width = column.Width });
            }
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        IEnumerable<object[]> IPrintable.Rows(out string[] header) => ((IPrintable)MainView).Rows(out header);
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class GridColumn : Component
    {
        public string Name { get; set; }
        public string FieldName { get; set; }
        public string Caption { get; set; }
        public object Tag { get; set; }
        public bool Visible { get; set; } = true;
        public int Width { get; set; } = 75;
        public FormatInfo DisplayFormat { get; } = new FormatInfo();

        /// <summary>The width that the caption needs.</summary>
        public int GetBestWidth() => TextRenderer.MeasureText(Caption ?? "", Control.DefaultFont).Width + 10;
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public class CustomColumnSortEventArgs : EventArgs
    {
    }

    public delegate void CustomColumnSortEventHandler(object sender, CustomColumnSortEventArgs e);

    public class CustomColumnDataEventArgs : EventArgs
    {
    }

    public delegate void CustomColumnDataEventHandler(object sender, CustomColumnDataEventArgs e);

    public class CustomColumnDisplayTextEventArgs : EventArgs
    {
    }

    public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);

    public class BaseView : Component
    {
        public string Name { get; set; }
        public GridControl GridControl { get; set; }
    }

    public class ColumnView : BaseView
    {
        private readonly HashSet<int> selected = new HashSet<int>();

        public List<GridColumn> Columns { get; } = new List<GridColumn>();
        /// <summary>
        /// Columns keep their list order here; DevExpress orders visible columns by their visible
        /// index.
        /// </summary>
        public List<GridColumn> VisibleColumns => Columns.Where(c => c.Visible).ToList();
        public List<GridColumn> GroupedColumns { get; } = new List<GridColumn>();

        public int[] GetSelectedRows() => selected.Count == 0 ? null : selected.OrderBy(r => r).ToArray();
        public void SelectRow(int rowHandle) => selected.Add(rowHandle);
        public void ClearSelection() => selected.Clear();
        protected bool IsSelected(int rowHandle) => selected.Contains(rowHandle);

        /// <summary>The columns: name, field, caption, visibility and width.</summary>
        public void SaveLayoutToStream(Stream stream, OptionsLayoutBase options) =>
            new XElement("layout", Columns.Select(c => new XElement("column", new XAttribute("name", c.Name ?? ""),
                new XAttribute("field", c.FieldName ?? ""), new XAttribute("caption", c.Caption ?? ""),
                new XAttribute("visible", c.Visible), new XAttribute("width", c.Width)))).Save(stream);

        public void RestoreLayoutFromStream(Stream stream, OptionsLayoutBase options)
        {
            Columns.Clear();
            // Restored columns are new objects, so the Tag and DisplayFormat of the earlier
            // columns are lost; DevExpress applies the saved settings to the existing columns,
            // matched by name.
            Columns.AddRange(XElement.Load(stream).Elements("column").Select(c => new GridColumn
            {
                Name = (string)c.Attribute("name"), FieldName = (string)c.Attribute("field"), Caption = (string)c.Attribute("caption"),
                Visible = (bool)c.Attribute("visible"), Width = (int)c.Attribute("width")
            }));
            GridControl?.ShowColumns();
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public class RowCellStyleEventArgs : EventArgs
    {
    }

    public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);

    public class OptionsPrint
    {
        public bool PrintSelectedRowsOnly { get; set; }
        public bool ExpandAllDetails { get; set; }
        public bool PrintDetails { get; set; }
        public bool PrintHorzLines { get; set; }
        public bool PrintVertLines { get; set; }
        public bool ShowPrintExportProgress { get; set; }
        public bool UsePrintStyles { get; set; }
    }

    public class OptionsView
    {
        public bool ColumnAutoWidth { get; set; }
    }

    public class OptionsSelection
    {
        public bool MultiSelect { get; set; }
    }

    /// <summary>Rows of the grid's data source, in its order: a row's handle is its index.</summary>
    public class GridView : ColumnView, ISupportInitialize, IPrintable
    {
        /// <summary>
        /// This stub raises none of these events, and ExpandAllGroups does nothing, since rows are
        /// never sorted, grouped, styled or summed here; DevExpress raises them while it shows the
        /// grid.
        /// </summary>
        public event CustomColumnSortEventHandler CustomColumnSort;
        public event CustomColumnDataEventHandler CustomUnboundColumnData;
        public event RowCellStyleEventHandler RowCellStyle;
        public event CustomSummaryEventHandler CustomSummaryCalculate;
        public event EventHandler<ProgressEventArgs> ExportProgress;

        public OptionsPrint OptionsPrint { get; } = new OptionsPrint();
        public OptionsView OptionsView { get; } = new OptionsView();
        public OptionsSelection OptionsSelection { get; } = new OptionsSelection();

        public object DataSource => GridControl?.DataSource;
        private IList Data => DataSource as IList ?? new object[0];
        public int RowCount => Data.Count;
        /// <summary>
        /// A row handle is the data-source index here, and a missing row gives -1; in DevExpress,
        /// handles follow the sorted and grouped order, and a missing row gives
        /// GridControl.InvalidRowHandle.
        /// </summary>
        public int GetRowHandle(int dataSourceIndex) => dataSourceIndex < RowCount ? dataSourceIndex : -1;
        public void ExpandAllGroups()
        {
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>The visible columns' captions and each row's values.</summary>
        internal List<object[]> Rows(out string[] header, bool selectedOnly)
        {
            var columns = VisibleColumns;
            header = columns.Select(c => c.Caption ?? c.FieldName).ToArray();
            return Enumerable.Range(0, RowCount).Where(r => !selectedOnly || IsSelected(r))
                .Select(r => columns.Select(c => Data[r]?.GetType().GetProperty(c.FieldName)?.GetValue(Data[r])).ToArray()).ToList();
        }

        IEnumerable<object[]> IPrintable.Rows(out string[] header) => Rows(out header, false);

        public void ExportToXls(string fileName)
        {
            var rows = Rows(out string[] header, OptionsPrint.PrintSelectedRowsOnly);
            // The rows are laid out in the sheet in the first phase; the text phase ends once the file is written.
            XlsWriter.Write(new HSSFWorkbook(), fileName, header, rows.Select((row, i) => { OnExportProgress(ExportPhase.Link, i * 100 / rows.Count); return row; }));
            OnExportProgress(ExportPhase.Text, 100);
        }

        private void OnExportProgress(ExportPhase phase, int position) =>
            ExportProgress?.Invoke(this, new ProgressEventArgs { Phase = phase, Position = position });
    }
}

namespace DevExpress.XtraGrid.Views.BandedGrid
{
    public class BandedGridView : GridView
    {
        public BandedGridView(GridControl gridControl)
        {
            GridControl = gridControl;
        }
    }
}

namespace DevExpress.XtraGrid.Export
{
    public enum ExportPhase
    {
        Text,
        Link
    }

    public class ProgressEventArgs : EventArgs
    {
        public ExportPhase Phase { get; set; }
        public int Position { get; set; }
    }
}

namespace DevExpress.Data
{
    public class CustomSummaryEventArgs : EventArgs
    {
    }

    public delegate void CustomSummaryEventHandler(object sender, CustomSummaryEventArgs e);
}

namespace DevExpress.Utils
{
    public class FormatInfo
    {
        public IFormatProvider Format { get; set; }
    }

    public class OptionsLayoutBase
    {
        public static readonly OptionsLayoutBase FullLayout = new OptionsLayoutBase();
    }
}

namespace DevExpress.XtraPrinting
{
    /// <summary>Writes a header row and rows of values to a workbook file: numbers as numbers, the rest as text.</summary>
    internal static class XlsWriter
    {
        public static void Write(IWorkbook workbook, string fileName, string[] header, IEnumerable<object[]> rows)
        {
            var sheet = workbook.CreateSheet("Sheet1");
            var index = 0;
            var headerRow = sheet.CreateRow(index++);
            for (int i = 0; i < header.Length; i++)
            {
                headerRow.CreateCell(i).SetCellValue(header[i]);
            }
            foreach (var values in rows)
            {
                var row = sheet.CreateRow(index++);
                for (int i = 0; i < values.Length; i++)
                {
                    var cell = row.CreateCell(i);
                    if (values[i] is IConvertible number && !(values[i] is string) && !(values[i] is bool) && !(values[i] is DateTime))
                    {
                        cell.SetCellValue(number.ToDouble(null));
                    }
                    else
                    {
                        cell.SetCellValue(values[i]?.ToString() ?? "");
                    }
                }
            }
            using (var file = File.Create(fileName))
            {
                workbook.Write(file);
            }
        }
    }
}
