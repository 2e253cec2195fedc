namespace Brarovo.Framework.UI.Common
{
    /// <summary>
    /// Объект, вносимый в грид по сложной логике, т.е. через редактор
    /// </summary>
	public interface IClipboardDataRecord
	{
        /// <summary>
        /// Вызывается перед попыткой вставки в грид
        /// </summary>
		void ClipboardStartPasteRecord();

        /// <summary>
        /// Вызывается после успешной вставки записи в грид
        /// </summary>
		void ClipboardEndPasteRecord();
	}
}
