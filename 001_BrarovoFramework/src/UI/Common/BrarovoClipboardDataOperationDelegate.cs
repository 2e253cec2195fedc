namespace Brarovo.Framework.UI.Common
{
    /// <summary>
    /// Данные, необходимые для работы буфера обмена при операциях с данными
    /// </summary>
    public delegate void BrarovoClipboardDataOperationDelegate(BrarovoClipboardOperationDataInfo e);
}
