// Stand-in for DevExpress (not available here): the printing system that exports a printable control's
// document (its header and rows) to .xls and .xlsx files through NPOI.
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;

namespace DevExpress.XtraPrinting
{
    /// <summary>A control that can be printed: its header and rows.</summary>
    public interface IPrintable
    {
        IEnumerable<object[]> Rows(out string[] header);
    }

    public enum TextExportMode
    {
        Value,
        Text
    }

    public class XlsExportOptions
    {
        public TextExportMode TextExportMode { get; set; }
    }

    public class XlsxExportOptions
    {
        public TextExportMode TextExportMode { get; set; }
    }

    public class CreateAreaEventArgs : EventArgs
    {
    }

    public delegate void CreateAreaEventHandler(object sender, CreateAreaEventArgs e);

    public class PrintingSystem
    {
        internal string[] Header { get; set; } = new string[0];
        internal IEnumerable<object[]> Rows { get; set; } = new object[0][];

        public void ExportToXls(string path, XlsExportOptions options) => XlsWriter.Write(new HSSFWorkbook(), path, Header, Rows);

        public void ExportToXlsx(string path, XlsxExportOptions options) => XlsWriter.Write(new XSSFWorkbook(), path, Header, Rows);
    }

    /// <summary>The document of a printable control.</summary>
    public class PrintableComponentLink
    {
        public PrintableComponentLink(PrintingSystem printingSystem)
        {
            PrintingSystem = printingSystem;
        }

        public event CreateAreaEventHandler CreateReportHeaderArea;
        public event CreateAreaEventHandler CreateReportFooterArea;
        public event CreateAreaEventHandler CreateDetailArea;
        public event CreateAreaEventHandler CreateDetailHeaderArea;
        public event CreateAreaEventHandler CreateDetailFooterArea;
        public event CreateAreaEventHandler CreateInnerPageHeaderArea;
        public event CreateAreaEventHandler CreateInnerPageFooterArea;

        public IPrintable Component { get; set; }
        public PrintingSystem PrintingSystem { get; }
        public Margins Margins { get; set; }
        public bool Landscape { get; set; }

        /// <summary>Builds the document from the control, raising the area events in document order.</summary>
        public void CreateDocument()
        {
            foreach (var area in new[] { CreateReportHeaderArea, CreateInnerPageHeaderArea, CreateDetailHeaderArea, CreateDetailArea,
                CreateDetailFooterArea, CreateInnerPageFooterArea, CreateReportFooterArea })
            {
                area?.Invoke(this, new CreateAreaEventArgs());
            }
            PrintingSystem.Rows = Component.Rows(out string[] header);
            PrintingSystem.Header = header;
        }
    }
}
