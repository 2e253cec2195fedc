/*
 * Puts an export button on a form and writes the rows of a DevExpress grid, tree list or other
 * printable component to an Excel file, then opens the file. A source set on DataSource becomes
 * the component of a PrintableComponentLink. If DataSource is empty, the obsolete List and Grid
 * properties are tried when an export starts. The link's area-creation events are re-raised to
 * subscribers. DoExport then picks one of two routes: PerformGridExport hands visible, filtered
 * rows to ExcelExportHelper and can merge extra views into one workbook, and PerformDefaultExport
 * lets the printing system write the file and then post-processes it in Excel. BeforeExport and
 * AfterExport run around either route, and Excel COM work runs under an en-US thread culture that
 * is restored afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraPrinting;
using DevExpress.XtraTreeList;
using log4net;
using Brarovo.Framework.Common;
using Brarovo.Framework.Properties;
using Brarovo.Framework.UI.Common.ExcelExport;

namespace Brarovo.Framework.UI.Common
{
    [ToolboxItem(false)]
    public partial class ExcelExportControl : XtraUserControl
    {
        private static readonly ILog LOG = LogManager.GetLogger(typeof (ExcelExportControl));
        /// <summary>
        /// Extra grid views exported alongside the main one. Callers fill this list through
        /// AdditionalDataSources, and a non-empty list makes the grid route produce one merged
        /// workbook.
        /// </summary>
        private readonly IList<GridView> additionalDataSources = new List<GridView>();
        /// <summary>
        /// One printing system shared by every link that InitPrintableLink creates;
        /// PerformDefaultExport exports through the link's PrintingSystem.
        /// </summary>
        private readonly PrintingSystem ps = new PrintingSystem();
        private IPrintable dataSource;
        private GridControl grid;
        /// <summary>
        /// Rebuilt each time DataSource is assigned. Its Component is what CastDataSourceToGridView
        /// inspects.
        /// </summary>
        private PrintableComponentLink link;
        private TreeList list;
        private ButtonViewMode mode;
        private ContextMenuStrip popupMenu;

        #region ctors

        /// <summary>
        ///     Конструктор
        /// </summary>
        public ExcelExportControl()
        {
            InitializeComponent();
            // Called directly rather than through Mode. The field already holds SingleButton, the
            // enum's zero value, so the setter would return early and the click handler would
            // never be attached.
            DoSetMode(ButtonViewMode.SingleButton);
            Load += ExcelExportControl_Load;
        }

        /// <summary>
        ///     Конструктор
        /// </summary>
        /// <param name="grid">Источник данных (таблица)</param>
        /// <param name="header">Заголовок для печатаемого документа</param>
        [Obsolete( "Use ExcelExportControl(IPrintable dataSource, string header) constructor" )]
        public ExcelExportControl( GridControl grid, string header )
            : this()
        {
            // The obsolete constructors only store the control; CheckObsoleteDataSources turns it
            // into DataSource when an export starts.
            Grid = grid;
            Header = header;
        }

        /// <summary>
        ///     Конструктор
        /// </summary>
        /// <param name="list">Источник данных (таблица)</param>
        /// <param name="header">Заголовок для печатаемого документа</param>
        [ Obsolete( "Use ExcelExportControl(IPrintable dataSource, string header) constructor" ) ]
        public ExcelExportControl( TreeList list, string header )
            : this()
        {
            List = list;
            Header = header;
        }

        /// <summary>
        ///     Конструктор для печати данных с DevExpress-вкладки какого-либо компонента
        /// </summary>
        /// <param name="dataSource">Источник данных (таблица или вкладка _ГРУППА_)</param>
        /// <param name="header">Заголовок для печатаемого документа</param>
        public ExcelExportControl( IPrintable dataSource, string header )
            : this()
        {
            // Assigning through the property rather than the field builds the printable link at
            // once.
            DataSource = dataSource;
            Header = header;
        }

        #endregion

        #region Public properties

        [Browsable( true )]
        [Category( "Northwind" )]
        [Localizable( true )]
        [Description( "Текст, отображаемый на кнопке" )]
        public string Caption
        {
            get { return Button.Text; }
            set { Button.Text = value; }
        }

        [Category( "Northwind" )]
        [Browsable( true )]
        [DefaultValue( ButtonViewMode.SingleButton )]
        [Description( "Режим отображения компонента (кнопка или выпадающее меню)" )]
        public ButtonViewMode Mode
        {
            get { return mode; }
            set
            {
                // Setting the current value again does nothing, so Menu mode does not rebuild its
                // popup.
                if ( mode == value )
                {
                    return;
                }
                DoSetMode( value );
            }
        }

        [DefaultValue( null )]
        [Browsable( false )]
        [EditorBrowsable( EditorBrowsableState.Never )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Obsolete( "Use ExcelExportControl.DataSource property" )]
        public TreeList List
        {
            get { return list; }
            set { list = value; }
        }

        [EditorBrowsable( EditorBrowsableState.Never )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [DefaultValue( null )]
        [Obsolete( "Use ExcelExportControl.DataSource property" )]
        [Browsable( false )]
        public GridControl Grid
        {
            get { return grid; }
            set { grid = value; }
        }

        [DefaultValue( null )]
        public IPrintable DataSource
        {
            get { return dataSource; }
            set
            {
                // Every assignment, null included, replaces the link with a new one wrapping the
                // value, whose events the link_* handlers forward.
                dataSource = value;
                InitPrintableLink( dataSource );
            }
        }

        /// <summary>
        /// When null, the grid route builds a single sheet from Header, HeaderDetails and the
        /// view's visible rows. When set, these sheets go to the export helper as they are, and the
        /// main view's rows are not collected.
        /// </summary>
        [DefaultValue( null )]
        public IList<ExcelSheetInfo> Sheets { get; set; }

        [EditorBrowsable( EditorBrowsableState.Never )]
        [DefaultValue( null )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Browsable( false )]
        public IEnumerable<IWorkbookPostProcessor> AdditionalProcessors { get; set; }

        /// <summary>
        /// Used as the sheet name in the grid route, with the current tab caption as the fallback
        /// when empty. The default route inserts it as a caption. A non-empty value also stops
        /// LinkCreateReportHeaderArea from being forwarded.
        /// </summary>
        [Browsable( true )]
        [Localizable( true )]
        [Description( "Текст, отображаемый в шапке отчета" )]
        [Category( "Northwind" )]
        public string Header { get; set; }

        /// <summary>
        /// условие для фильтрации данных
        /// </summary>
        public Func <Object, Boolean> Filter { get; set; }

        /// <summary>
        /// Copied into the sheet's caption details in the grid route. The default route replaces a
        /// null value with a one-element array holding an empty string before inserting the
        /// caption.
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
        [DefaultValue( null )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Browsable( false )]
        public string[] HeaderDetails { get; set; }

        [EditorBrowsable( EditorBrowsableState.Never )]
        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public IList<GridView> AdditionalDataSources
        {
            get { return additionalDataSources; }
        }

        /// <summary>
        ///     Данное свойство управляет форматированием ячеек табличной части отчета в документе Excel.
        ///     Если свойство включено (true), то ячейки отчета будут форматироваться так, как они отображаются на экране.
        ///     Если выключено (false), то корректность отображения данных обеспечивается значениями, установленными
        ///     по умолчанию.
        /// </summary>
        [DefaultValue( false )]
        public bool UseCurrentFormat { get; set; }

        /// <summary>
        /// Включает/отключает стандартный алгоритм выгрузки
        /// </summary>
        [DefaultValue( false )]
        public bool UseDefaultExport { get; set; }

        /// <summary>
        /// Exposes the designer-created button so callers can restyle or click it; DoSetMode swaps
        /// its Click handler.
        /// </summary>
        public SimpleButton ExportButton
        {
            get { return Button; }
        }

        #endregion

        #region Public events

        /// <summary>
        /// Raised in DoExport's finally block, so it runs even when the export throws, including
        /// when no data source is found.
        /// </summary>
        public event Action AfterExport;

        /// <summary>
        /// Raised before the data source check, so a handler can still assign DataSource, Grid or
        /// List for this export.
        /// </summary>
        public event Action BeforeExport;

        /// <summary>
        /// The Link* events are re-raised from the current link by the link_* handlers; each
        /// handler checks for null, so events without subscribers stay silent.
        /// </summary>
        public event CreateAreaEventHandler LinkCreateDetailArea;

        public event CreateAreaEventHandler LinkCreateDetailFooterArea;

        public event CreateAreaEventHandler LinkCreateDetailHeaderArea;

        public event CreateAreaEventHandler LinkCreateInnerPageFooterArea;

        public event CreateAreaEventHandler LinkCreateInnerPageHeaderArea;

        public event CreateAreaEventHandler LinkCreateReportFooterArea;

        public event CreateAreaEventHandler LinkCreateReportHeaderArea;

        #endregion

        /// <summary>
        /// Re-enables the button when the control loads, whatever Enabled state it had before.
        /// </summary>
        private void ExcelExportControl_Load( object sender, EventArgs e )
        {
            Button.Enabled = true;
        }

        private void link_CreateReportFooterArea( object sender, CreateAreaEventArgs e )
        {
            if (LinkCreateReportFooterArea != null)
                LinkCreateReportFooterArea( sender, e );
        }

        private void link_CreateInnerPageHeaderArea(object sender, CreateAreaEventArgs e)
        {
            if (LinkCreateInnerPageHeaderArea != null)
                LinkCreateInnerPageHeaderArea(sender, e);
        }

        private void link_CreateInnerPageFooterArea(object sender, CreateAreaEventArgs e)
        {
            if (LinkCreateInnerPageFooterArea != null)
                LinkCreateInnerPageFooterArea(sender, e);
        }

        private void link_CreateDetailHeaderArea(object sender, CreateAreaEventArgs e)
        {
            if (LinkCreateDetailHeaderArea != null)
                LinkCreateDetailHeaderArea(sender, e);
        }

        private void link_CreateDetailFooterArea(object sender, CreateAreaEventArgs e)
        {
            if (LinkCreateDetailFooterArea != null)
                LinkCreateDetailFooterArea(sender, e);
        }

        private void link_CreateDetailArea(object sender, CreateAreaEventArgs e)
        {
            if (LinkCreateDetailArea != null)
                LinkCreateDetailArea(sender, e);
        }

        /// <summary>
        /// Each call makes a fresh link on the shared printing system, hooks all seven area events,
        /// sets margins of 10 hundredths of an inch on every side and selects landscape
        /// orientation.
        /// </summary>
        private void InitPrintableLink( IPrintable printable )
        {
            this.link = new PrintableComponentLink(ps) {Component = printable};
            link.CreateReportHeaderArea += link_CreateReportHeaderArea;
            link.CreateDetailArea += link_CreateDetailArea;
            link.CreateDetailFooterArea += link_CreateDetailFooterArea;
            link.CreateDetailHeaderArea += link_CreateDetailHeaderArea;
            link.CreateInnerPageFooterArea += link_CreateInnerPageFooterArea;
            link.CreateInnerPageHeaderArea += link_CreateInnerPageHeaderArea;
            link.CreateReportFooterArea += link_CreateReportFooterArea;
            link.Margins = new Margins(10, 10, 10, 10);
            link.Landscape = true;
        }

        /// <summary>
        /// Each branch detaches the other mode's Click handler before attaching its own, so
        /// switching back and forth never leaves two handlers firing. Menu mode shows a down arrow
        /// on the right and builds the popup. Single mode restores the Excel image and disposes the
        /// popup. An undefined enum value throws before mode is updated, so the previous mode stays
        /// in force.
        /// </summary>
        private void DoSetMode( ButtonViewMode newValue )
        {
            switch ( newValue )
            {
                case ButtonViewMode.Menu:

                    // If Button is null, no handler or image changes and only the mode field is
                    // updated below.
                    if ( Button != null )
                    {
                        Button.Image = Resources.Down;
                        Button.ImageLocation = ImageLocation.MiddleRight;
                        Button.Click -= Button_Click_SingleMode;
                        Button.Click += Button_Click_MenuMode;
                        InitPopupMenu();
                    }
                    break;

                case ButtonViewMode.SingleButton:

                    if ( Button != null )
                    {
                        Button.Image = Resources.Excel;
                        Button.ImageLocation = ImageLocation.Default;
                        Button.Click -= Button_Click_MenuMode;
                        Button.Click += Button_Click_SingleMode;
                        popupMenu?.Dispose();
                        popupMenu = null;
                    }
                    break;
                default:
                    throw new NotSupportedException("Unsupported ButtonViewMode: " + newValue);
            }
            mode = newValue;
        }

        private void InitPopupMenu()
        {
            popupMenu = new ContextMenuStrip();

            // The XLS item calls Export() with the default format, and the XLSX item passes true.
            // Both use the automatic file name and the progress form.
            popupMenu.Items.Add(new ToolStripMenuItem(Resources.ExcelExportToXLS, null, delegate { Export(); }));

            popupMenu.Items.Add( new ToolStripMenuItem( Resources.ExcelExportToXLSX, null,
                                                       delegate { Export( true ); } ) );
        }

        private void link_CreateReportHeaderArea(object sender, CreateAreaEventArgs e)
        {
            // Subscribers are called only when Header is null or empty; with a header set, the
            // event is not forwarded.
            if (!string.IsNullOrEmpty(Header)) return;
            if (LinkCreateReportHeaderArea != null)
                LinkCreateReportHeaderArea(sender, e);
        }

        private void Button_Click_SingleMode( object sender, EventArgs e )
        {
            Export();
        }

        private void Button_Click_MenuMode( object sender, EventArgs e )
        {
            // Opens the menu directly under the button, at x = 0 and y = the button's height.
            popupMenu.Show(Button, 0, Button.Height);
        }

        private static bool CtrlShiftPressed()
        {
            // True only when Shift and Ctrl are both held at the moment of the call; DoExport uses
            // it to force the default export route.
            return (ModifierKeys & Keys.Shift) == Keys.Shift && (ModifierKeys & Keys.Control) == Keys.Control;
        }

        public static string GetExportFileName()
        {
            string tabCaption;
            try
            {
                // Builds the name from the active tab's caption plus the configured extension. Any
                // failure in the tab lookup falls back to a name from GuidGenerator.Next(), so the
                // export can still go on. The result is normalized into the framework's temp
                // folder.
                tabCaption = TabManager.INSTANCE.GetTabCaption(TabManager.INSTANCE.GetCurrentTabId()) + Properties.Resources.ExcelExportControlDefaultExcelFileExtension;
            }
            catch
            {
                tabCaption = GuidGenerator.Next() + Properties.Resources.ExcelExportControlDefaultExcelFileExtension;
            }
            return OfficeHelper.GetNormalizeFilePath(OfficeHelper.TEMP_FOLDER_BRAROVO, tabCaption);
        }

        /// <summary>
        /// Gives the file path for the num-th additional view. Without Excel, files get readable
        /// names next to the main file: for a main path C:\tmp\Orders.xls and num 2, this returns
        /// C:\tmp\Orders(2).xls. With Excel installed, the files are merged into the first one
        /// anyway, so a fresh system temp file is used.
        /// </summary>
        private string GetAdditionalFileName( int num )
        {
            string exportFilePath = GetExportFileName();
            string fileName = Path.GetFileNameWithoutExtension( exportFilePath );
            string fileExt = Path.GetExtension( exportFilePath );
            string tempDir = Path.GetDirectoryName( exportFilePath );

            if ( !ExcelHelper.ExcelInstalled() )
                return Path.Combine( tempDir, string.Format( "{0}({1}){2}", fileName, num, fileExt ) );

            return Path.GetTempFileName();
        }

        private void CheckObsoleteDataSources()
        {
            // Takes DataSource, then List, then Grid, keeping the first non-null; assigning
            // through the property rebuilds the link. If all three are null, the export stops with
            // a BrarovoException, and DoExport still raises AfterExport.
            if ( DataSource == null )
            {
                DataSource = List;
            }

            if ( dataSource == null )
            {
                DataSource = Grid;
            }


            if ( dataSource == null )
            {
                throw new BrarovoException( "ExcelExportControl.DataSource property must be defined." );
            }
        }

        private GridView CastDataSourceToGridView()
        {
            // A GridControl or subclass yields its DefaultView if that is a GridView; otherwise
            // the component itself is tried as a GridView. A TreeList or any other printable gives
            // null, which sends DoExport down the default route.
            if (link.Component is GridControl || link.Component.GetType().IsSubclassOf(typeof(GridControl)))
            {
                return ((GridControl)link.Component).DefaultView as GridView;
            }
            return link.Component as GridView;
        }

        /// <summary>
        /// Returns the rows the view shows that also pass Filter, in data-source order. A source
        /// that is null or not an IList gives an empty list.
        /// </summary>
        private IList GetVisibleData( GridView view )
        {
            // если грип ничего не содержит
            if ( view == null || view.DataSource == null || !( view.DataSource is IList ) )
                return new List< Object >();


            // получим установленный источник данных
            var localDataSource = (IList)view.DataSource;
            // отберем только нужное
            var objectsLinq = localDataSource.Cast<Object>().Where(data => view.GetRowHandle(localDataSource.IndexOf(data)) > -1 && (this.Filter == null || this.Filter(data)));

            // попробуем воссоздать оригинальный тип источника данных, т.е. не использовать bindinglist
            var arType = localDataSource.GetType();
            // A row is kept when the view maps its data-source index to a row handle above -1 and
            // Filter is null or returns true; the lazy query runs when a list is filled from it.
            // For a generic source such as BindingList<Order>, the type argument Order yields a
            // List<Order>, so the exported data keeps its element type. A non-generic source such
            // as ArrayList becomes a List<object>.
            if ( arType.IsGenericType )
            {
                Type nType = typeof(List<>).MakeGenericType( arType.GetGenericArguments() ) ;
                var typedCollection = (IList)Activator.CreateInstance( nType ); 
                objectsLinq.ForEach( c => typedCollection.Add( c ) );
                return typedCollection;
            }
            // если не получилось - кастим к простому типа
            return objectsLinq.ToList();
        }

        /// <summary>
        /// Exports the main view through ExcelExportHelper. With no additional views, that file is
        /// the result. Otherwise each extra view is exported to its own file, and all the files are
        /// loaded into one Excel instance, merged and saved over the first one.
        /// </summary>
        private void PerformGridExport( GridView view, string exportFilePath, ICollection< GridView > additionalViews, bool showProgressForm )
        {
            if ( additionalViews == null )
                throw new ArgumentNullException( "additionalViews" );

            // More than 256 visible columns stops the export with a warning before any file is
            // written.
            if ( view.VisibleColumns.Count > 256 )
            {
                GuiUtil.ShowWarningMessage(this, Resources.ExcelExportControlMaxColumnErrorMessage);
                return;
            }

            // не показываем progress form когда есть дополнительные вкладки для экспорта (несколько excel файлов в action-e)
            var showProgressFormLocal = (additionalViews.Count > 0 ) ? false : showProgressForm;

            // With the progress form, the helper's default mode is used; without it, masks are
            // restored and rows, columns and scale are auto-fitted. Example: one additional view
            // with showProgressForm = true gives showProgressFormLocal = false, hence the auto-fit
            // mode, while the original flag is still passed to the helper separately.
            var exportMode = showProgressFormLocal
                ? ExportModes.Default
                : ExportModes.RestoreMasks | ExportModes.HorzAutoFit | ExportModes.VertAutoFit | ExportModes.AutoScale;
            IList< ExcelSheetInfo > sheetsInfo;

            if ( Sheets == null )
            {
                // The sheet name falls back to the current tab's caption when Header is empty;
                // HeaderDetails is copied into a new list for the sheet.
                string sheetName = Header;
                if ( string.IsNullOrEmpty( sheetName ) )
                {
                    string id = TabManager.INSTANCE.GetCurrentTabId();
                    sheetName = TabManager.INSTANCE.GetTabCaption( id );
                }

                List< string > listHeaderDetails = HeaderDetails == null
                                                       ? null
                                                       : new List< string >( HeaderDetails );
                sheetsInfo = new List< ExcelSheetInfo >
                {
                    new ExcelSheetInfo
                    {
                        Data = GetVisibleData( view ),
                        Caption = sheetName,
                        CaptionDetails = listHeaderDetails
                    }
                };
            }
            else
                sheetsInfo = Sheets;
            string newExportFilePath;
            ExcelSheetInfo newSheetInfo;

            var tempFiles = ExcelExportHelper.ExportToExcel( exportFilePath, view, sheetsInfo, exportMode, showProgressFormLocal, MainFormInstance.MainForm, showProgressForm, AdditionalProcessors );

            // Getting no files back means nothing was exported. The error message appears only
            // when the progress form was in use, so exports with a path or with additional views
            // end quietly.
            if ( tempFiles == null || tempFiles.Count == 0 )
            {
                if ( showProgressFormLocal )
                    GuiUtil.ShowErrorMessage( this, Resources.ExcelExportControlNoDataForExport );
                return;
            }

            if ( additionalViews.Count == 0 )
                return;

            // Only the last file of the main export joins the merge list. If the main export
            // returns [a, b] and two additional views return [c] and [d], the list becomes [b, c,
            // d], and the merged result is saved to b.
            var tempFilesLocal = new List< string > { tempFiles[ tempFiles.Count - 1 ] };
            int num = 0;

            foreach ( var vw in additionalViews )
            {
                // num starts at 1, so without Excel the additional files get the suffixes (1), (2)
                // and so on.
                newExportFilePath = GetAdditionalFileName( ++num );
                newSheetInfo = new ExcelSheetInfo
                {
                    Data = GetVisibleData( vw ),
                    Caption = String.Empty
                };

                tempFiles = ExcelExportHelper.ExportToExcel( newExportFilePath, vw, new[] { newSheetInfo },
                                                             ExportModes.RestoreMasks | ExportModes.HorzAutoFit | ExportModes.VertAutoFit | ExportModes.AutoScale,
                                                             false,
                                                             MainFormInstance.MainForm, showProgressForm, AdditionalProcessors );

                tempFilesLocal.AddRange( tempFiles );
            }

            // Without Excel, the files are handed over separately and no merge takes place.
            if ( !ExcelHelper.ExcelInstalled() )
            {
                ExcelFilesPostprocessor.OpenXlsFilesWithoutExcel( tempFilesLocal );
                return;
            }

            // The COM calls below run under the en-US culture; the finally block restores the
            // saved culture whatever happens.
            var threadCultureSaved = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo( "en-US" );

            var xlHelper = new ExcelHelper( false );
            {
                object appObject = null;
                try
                {
                    appObject = xlHelper.GetOfficeObject();
                    // Screen updating and user control stay off while workbooks are loaded and
                    // merged, and are switched back on before Excel is shown.
                    OfficeHelper.SetScreenUpdating(appObject, false);
                    ExcelHelper.SetUserControl( appObject, false );

                    foreach ( var tempFile in tempFilesLocal )
                    {
                        var workbook = xlHelper.LoadFile( appObject, tempFile, false );
                        // Each workbook's COM reference is released at once; the workbooks stay
                        // open in the instance for MergeWorkbooks.
                        OfficeHelper.ReleaseComReference( ref workbook );
                    }
                    ExcelHelper.MergeWorkbooks( appObject, true );
                    ExcelHelper.ActivateFirstSheet( appObject );
                    var wbk = ExcelHelper.GetFirstWorkbook( appObject );
                    // The merged workbook is saved over the first file in the list, the one kept
                    // from the main export.
                    xlHelper.SaveChanges( appObject, wbk, tempFilesLocal[ 0 ] );
                    OfficeHelper.ReleaseComReference( ref wbk );
                    ExcelHelper.SetUserControl( appObject, true );
                    OfficeHelper.SetScreenUpdating(appObject, true);
                    OfficeHelper.SetObjectVisible( appObject, true );
                    OfficeHelper.ReleaseComReference( ref appObject );
                }
                catch ( Exception )
                {
                    // Any failure, a thread abort included, closes the Excel instance here, and
                    // the exception propagates.
                    xlHelper.CloseOfficeObj( ref appObject );
                    throw;
                }
                finally
                {
                    // Runs on success and failure alike. After a successful merge, the application
                    // reference has been released but the instance stays visible for the user.
                    xlHelper.Dispose();
                    Thread.CurrentThread.CurrentCulture = threadCultureSaved;
                }
            }
        }

        /// <summary>
        /// Lets the printing system render the link and write XLS or XLSX. When Excel is installed,
        /// the file is then opened, tidied and shown.
        /// </summary>
        private void PerformDefaultExport( string exportFilePath, bool isGridView, bool exportToXlsx = false )
        {
            // Export() sets ChangeFileName, so interactive exports get a name stamped with date
            // and time by ExportParams; Export(path, ...) clears the flag and keeps the given
            // path.
            if ( ExportParams.ChangeFileName )
            {
                exportFilePath = ExportParams.GetFileNameWithDateTime( exportFilePath );
            }

            // The document is built from the link's component before either export call reads the
            // printing system.
            link.CreateDocument();
            try
            {
                if ( exportToXlsx )
                {
                    // UseCurrentFormat picks Text mode, which writes cells as displayed, over
                    // Value mode, which writes the underlying values.
                    link.PrintingSystem.ExportToXlsx( exportFilePath,
                                                      new XlsxExportOptions { TextExportMode = UseCurrentFormat ? TextExportMode.Text : TextExportMode.Value } );
                }
                else
                {
                    link.PrintingSystem.ExportToXls( exportFilePath,
                                                     new XlsExportOptions { TextExportMode = UseCurrentFormat ? TextExportMode.Text : TextExportMode.Value } );
                }
            }
            catch ( Exception exc )
            {
                // Export failures are logged when error logging is on and shown to the user. They
                // do not propagate, so DoExport finishes normally and raises AfterExport.
                if ( LOG.IsErrorEnabled )
                    LOG.Error( exc );
                GuiUtil.ShowErrorMessage( this, Resources.ExcelExportControlDefaultExportErrorMessage );
                return;
            }
            if ( ExcelHelper.ExcelInstalled() )
            {
                var xlHelper = new ExcelHelper( false );
                {
                    object appObject = null;
                    object workbook = null;
                    object sheet = null;
                    var threadCultureSaved = Thread.CurrentThread.CurrentCulture;
                    try
                    {
                        appObject = xlHelper.OpenFile( exportFilePath, false, false );
                        // The culture switch comes after OpenFile, so the file is opened under the
                        // caller's culture.
                        Thread.CurrentThread.CurrentCulture = new CultureInfo( "en-US" );
                        workbook = ExcelHelper.GetFirstWorkbook( appObject );
                        sheet = ExcelHelper.GetSheet( workbook, 1 );
                        // Columns and rows are auto-fitted only when the source is a GridView;
                        // autoscale and selecting the first cell apply to every source.
                        if ( isGridView )
                        {
                            ExcelHelper.AutofitColumns( appObject, sheet );
                            ExcelHelper.AutofitRows( appObject, sheet );
                        }
                        ExcelHelper.PerformAutoScale( appObject, sheet );
                        ExcelHelper.ActivateFirstCell( sheet );
                        if ( !string.IsNullOrEmpty( Header ) )
                        {
                            // A null HeaderDetails is replaced on the property itself, so later
                            // exports see the one-element array.
                            if ( HeaderDetails == null )
                            {
                                HeaderDetails = new[] { string.Empty };
                            }
                            ExcelHelper.InsertCaption( appObject, sheet, Header, new List<string>( HeaderDetails ) );
                        }
                        OfficeHelper.SetObjectVisible( appObject, true );
                        xlHelper.SaveChanges( appObject, workbook, exportFilePath );
                    }
                    finally
                    {
                        // References are released sheet, workbook, then application, the reverse
                        // of the order they were taken, and the helper is disposed after them.
                        OfficeHelper.ReleaseComReference( ref sheet );
                        OfficeHelper.ReleaseComReference( ref workbook );
                        OfficeHelper.ReleaseComReference( ref appObject );
                        xlHelper.Dispose();
                        Thread.CurrentThread.CurrentCulture = threadCultureSaved;
                    }
                }
            }
            else
            {
                // Without Excel, the exported file is passed to ExcelFilesPostprocessor to be
                // opened.
                ExcelFilesPostprocessor.OpenXlsFilesWithoutExcel( new[] { exportFilePath } );
            }
        }

        /// <summary>
        /// eng: Performs grid data export
        /// </summary>
        public void Export(bool exportToXlsx = false)
        {
            // Export() turns on date-time naming and always shows the progress form. The overload
            // with a path turns naming off and lets the caller choose.
            ExportParams.ChangeFileName = true;
            DoExport( GetExportFileName(), true, exportToXlsx );
        }

        public void Export( string path, bool showProgressForm, bool exportToXlsx = false )
        {
            ExportParams.ChangeFileName = false;
            DoExport( path, showProgressForm, exportToXlsx );
        }

        private void DoExport( string path, bool showProgressForm, bool exportToXlsx = false)
        {
            // The temp folder must exist before either route writes files into it.
            OfficeHelper.CreateTempFolderBrarovo();

            if ( BeforeExport != null )
                BeforeExport();

            try
            {
                CheckObsoleteDataSources();

                var view = CastDataSourceToGridView();
                // The grid route runs only when a GridView was found, Ctrl+Shift is not held and
                // UseDefaultExport is off. Otherwise the default route runs and is told whether a
                // GridView exists, so it can auto-fit. Only the default route receives
                // exportToXlsx.
                if ( view != null && !CtrlShiftPressed() && !UseDefaultExport )
                {
                    PerformGridExport( view, path, additionalDataSources, showProgressForm );
                }
                else
                {
                    PerformDefaultExport( path, view != null, exportToXlsx );
                }
            }
            finally
            {
                if ( AfterExport != null )
                    AfterExport();
            }
        }

        /// <summary>
        /// SingleButton exports on click; Menu opens a popup offering XLS and XLSX.
        /// </summary>
        public enum ButtonViewMode
        {
            SingleButton,
            Menu
        }
    }
}
