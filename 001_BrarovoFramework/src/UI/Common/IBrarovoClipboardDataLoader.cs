using System.Collections.Generic;
using DevExpress.XtraGrid.Views.Grid;

namespace Brarovo.Framework.UI.Common
{
    /// <summary>
    /// Интерфейс, загружающий данные из буфера в грид
    /// </summary>
    public interface IBrarovoClipboardDataLoader
    {
        /// <summary>
        /// Метод, загружающий данные из буфера в грид
        /// </summary>
        /// <param name="data">данные из буфера обмена</param>
        /// <param name="clipboard">объект буфера обмена</param>
        /// <param name="gridView">объект грида</param>
        /// <returns>возможный список построчных ошибок при вставке данных</returns>
        List<int> LoadData(BrarovoClipboardData data, BrarovoGridClipboard clipboard, GridView gridView);
    }
}
