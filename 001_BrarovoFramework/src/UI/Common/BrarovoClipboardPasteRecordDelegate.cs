namespace Brarovo.Framework.UI.Common
{
    /// <summary>
    /// Имя метода для вызова в тех случаях, когда в грид добавляется запись по отличной логике,
    /// нежели простое добавление в грид
    /// </summary>
    public delegate void BrarovoClipboardPasteRecordDelegate(object pastedRecord);
}
