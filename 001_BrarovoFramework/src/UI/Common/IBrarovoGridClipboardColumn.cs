using DevExpress.XtraGrid.Columns;

namespace Brarovo.Framework.UI.Common
{
    /// <summary>
    /// Интерфейс, вносящий измерение в колонку грида для функционирования буфера обмена
    /// </summary>
    public interface IBrarovoGridClipboardColumn
    {
        /// <summary>
        /// Id объекта, находящегося за записью в этой колонке,
        /// которые мы передаём в буфер обмена
        /// </summary>
        string BoundedDataId { get; set; }

        /// <summary>
        /// Флажок возможности копирования в данную колонку
        /// </summary>
        bool AllowCopy { get; set; }

        /// <summary>
        /// Флажок возможности вставки в данную колонку
        /// </summary>
        bool AllowPaste { get; set; }

        /// <summary>
        /// Объект колонки грида, реализующий данный интерфейс.
        /// </summary>
        GridColumn Column { get; }
    }
}
