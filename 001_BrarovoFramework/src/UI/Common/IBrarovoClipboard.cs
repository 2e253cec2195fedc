namespace Brarovo.Framework.UI.Common
{
    /// <summary>
    /// Интерфейс, реализующий буфер обмена для BRAROVO.
    /// </summary>
    public interface IBrarovoClipboard
    {
        /// <summary>
        /// Метод, копирующий данные в буфер обмена
        /// </summary>
        /// <param name="data">данные, которые будут скопированы (cut или copy), и delegate заполнения "начинки" буфера данными</param>
        void CopyToClipboard(BrarovoClipboardData data);

        /// <summary>
        /// Метод, загружающий данные из буфера обмена
        /// </summary>
        /// <returns>данные буфера обмена, загруженные, и delegate заполнения грида загруженными данными</returns>
        BrarovoClipboardData LoadFromClipboard();
    }
}
