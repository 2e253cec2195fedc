using DevExpress.XtraGrid.Views.Grid;

namespace Brarovo.Framework.UI.Common
{
    /// <summary>
    /// Интерфейс, формирующий списки данных, предназначенный для вставки с помощью буфера обмена
    /// </summary>
    public interface IBrarovoClipboardDataFormer
    {
        /// <summary>
        /// Метод, формирующий данные буфера обмена по данным грида
        /// </summary>
        /// <param name="operationType">Тип операции с буфером обмена (copy/cut/paste/none)</param>
        /// <param name="clipboard">объект буфера обмена</param>
        /// <param name="gridView">объект грида</param>
        /// <returns>данные буфера обмена для последующего заполнения объекта буфера</returns>
        BrarovoClipboardData FormClipboardData(BrarovoClipboardOperationType operationType, BrarovoGridClipboard clipboard, GridView gridView);
    }
}
