namespace Brarovo.Framework.UI.Common
{
    /// <summary>
    /// Расширения офисных форматов
    /// </summary>
    public static class OfficeFileExt
    {
        /// <summary>
        /// Формат Ms office, sheet
        /// </summary>
        public const string ofExcelDocument = ".xls";

        /// <summary>
        /// Формат HTML документа
        /// </summary>
        public const string ofIExplorerDocument = ".html";

    }
}
