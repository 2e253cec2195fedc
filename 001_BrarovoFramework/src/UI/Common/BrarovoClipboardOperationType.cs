namespace Brarovo.Framework.UI.Common
{
    /// <summary>
    /// Тип операции с буфером обмена в гриде
    /// </summary>
    public enum BrarovoClipboardOperationType
    {
        /// <summary>
        /// Values are explicit, so persisted or compared numbers stay stable.
        /// </summary>
        None = 0,
        Copy = 1,
        Cut = 2,
        Paste = 3
    }
}
