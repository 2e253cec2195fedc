/*
 * Tests exporting DevExpress grids to binary .xls files, through ExcelExportControl for a single
 * grid and ExcelExportHelper for several sheets. The constructor builds a two-column view over
 * Dish rows, makes a unique temp folder for output, and assigns and shows
 * MainFormInstance.MainForm for the export code to reach. Written files are read back with NPOI's
 * HSSFWorkbook and compared cell by cell as strings. Error cases are checked through the caption
 * and button text of the message box shown, which Ui.CloseMessageBox closes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Brarovo.Framework.UI.Common;
using Brarovo.Framework.UI.Common.ExcelExport;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using NPOI.HSSF.UserModel;
using Xunit;

namespace Brarovo.Tests.Framework.UI
{
    [Collection("WinForms")]
    public class ExcelExportTests
    {
        /// <summary>
        /// Row type bound to the grid; its property names match the columns' FieldName values.
        /// </summary>
        public class Dish
        {
            public string Name { get; set; }
            public decimal Price { get; set; }
        }

        private readonly GridControl grid = new GridControl();
        private readonly GridView view;
        /// <summary>
        /// A new folder per test instance keeps each test's files apart and lets the folder be
        /// counted.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid());

        public ExcelExportTests()
        {
            Directory.CreateDirectory(folder);
            view = new GridView { GridControl = grid };
            view.Columns.Add(new GridColumn { Name = "colName", FieldName = "Name", Caption = "Блюдо" });
            view.Columns.Add(new GridColumn { Name = "colPrice", FieldName = "Price", Caption = "Цена" });
            grid.MainView = view;
            MainFormInstance.MainForm = new Form();
            MainFormInstance.MainForm.Show();
        }

        /// <summary>
        /// Builds count dishes numbered from 1, each priced at its number; Dishes(2) gives "Блюдо
        /// 1" at 1 and "Блюдо 2" at 2.
        /// </summary>
        private static List<Dish> Dishes(int count) => Enumerable.Range(1, count).Select(i => new Dish { Name = "Блюдо " + i, Price = i }).ToList();

        /// <summary>
        /// Reads the first sheet into rows of cell strings; a missing row becomes an empty array,
        /// so blank rows keep their place.
        /// </summary>
        private static string[][] Cells(string file)
        {
            using (var stream = File.OpenRead(file))
            {
                var sheet = new HSSFWorkbook(stream).GetSheetAt(0);
                // LastRowNum is zero-based, hence the +1 to include the last row.
                return Enumerable.Range(0, sheet.LastRowNum + 1)
                    .Select(r => sheet.GetRow(r)?.Cells.Select(c => c.ToString()).ToArray() ?? new string[0]).ToArray();
            }
        }

        [Fact]
        public void ControlWritesTheGridRowsUnderTheHeaderAndItsDetails()
        {
            grid.DataSource = Dishes(2);
            var control = new ExcelExportControl(grid, "Меню") { HeaderDetails = new[] { "Зал 1" } };
            var events = new List<string>();
            control.BeforeExport += () => events.Add("before");
            control.AfterExport += () => events.Add("after");
            string file = Path.Combine(folder, "menu.xls");

            control.Export(file, false);

            Assert.Equal(new[] { "before", "after" }, events);
            // Expected layout: the title, one row per header detail, a blank row, the column
            // captions, then one row per dish; decimal 1 reads back as "1".
            Assert.Equal(new[] { new[] { "Меню" }, new[] { "Зал 1" }, new string[0], new[] { "Блюдо", "Цена" }, new[] { "Блюдо 1", "1" }, new[] { "Блюдо 2", "2" } },
                Cells(file));
        }

        [Fact]
        public void NoDataOrTooManyColumnsShowTheirMessageInstead() => Ui.OnUiThread(() =>
        {
            grid.DataSource = new List<Dish>();
            var control = new ExcelExportControl(grid, "Меню");
            MainFormInstance.MainForm.Controls.Add(control);

            // An empty data source makes Export show an error box instead of writing a file.
            string noData = Ui.CloseMessageBox(() => control.Export(Path.Combine(folder, "empty.xls"), true));
            // Adding 256 columns to the existing two exceeds the .xls limit of 256 columns per
            // sheet.
            for (int i = 0; i < 256; i++)
            {
                view.Columns.Add(new GridColumn { Name = "c" + i, FieldName = "Name" });
            }
            grid.DataSource = Dishes(1);
            string tooMany = Ui.CloseMessageBox(() => control.Export(Path.Combine(folder, "wide.xls"), false));

            Assert.Equal("Ошибка: OK", noData);
            Assert.Equal("Внимание: OK", tooMany);
            // The too-wide case only warns and writes no file.
            Assert.False(File.Exists(Path.Combine(folder, "wide.xls")));
        });

        [Fact]
        public void ExportToExcelWritesEachSheetAndReturnsTheFiles()
        {
            grid.DataSource = Dishes(1);
            // Each sheet carries its own rows, so the first file ends with "Блюдо 3" from
            // Dishes(3), not the grid's single row.
            var sheets = new[] { new ExcelSheetInfo(Dishes(3), "Обед", null), new ExcelSheetInfo(Dishes(1), "Ужин", null) };

            var files = ExcelExportHelper.ExportToExcel(Path.Combine(folder, "day.xls"), view, sheets, ExportModes.RestoreMasks, false, null, false, null);

            // Each sheet goes to its own file: the first uses the given name, the second gets "_1"
            // appended after the extension.
            Assert.Equal(new[] { "day.xls", "day.xls_1" }, files.Select(Path.GetFileName));
            Assert.Equal("Блюдо 3", Cells(files[0]).Last()[0]);
            // A sheet's title is the first cell of its file.
            Assert.Equal("Ужин", Cells(files[1])[0][0]);
        }

        [Fact]
        public void CancelInTheProgressDialogStopsTheExport() => Ui.OnUiThread(() =>
        {
            // 60000 rows keep the first sheet busy long enough for the progress dialog to appear.
            var sheets = new[] { new ExcelSheetInfo(Dishes(60000), "Год", null), new ExcelSheetInfo(Dishes(1), "Итог", null) };
            // The export runs inside this call on the UI thread, so a WinForms timer polls every
            // 100 ms for an open progress form and clicks its cancel button once it is enabled.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var progress = Application.OpenForms.OfType<ProgressBarForm>().FirstOrDefault();
                if (progress != null && progress.buttonCancel.Enabled)
                {
                    timer.Stop();
                    progress.buttonCancel.PerformClick();
                }
            };
            timer.Start();

            var files = ExcelExportHelper.ExportToExcel(Path.Combine(folder, "year.xls"), view, sheets, ExportModes.RestoreMasks, false, null, true, null);

            // A cancelled export returns null, and at most one file may be left in the folder.
            Assert.Null(files);
            Assert.True(Directory.GetFiles(folder).Length < 2);
        });
    }
}
