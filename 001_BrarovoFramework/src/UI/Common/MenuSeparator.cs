namespace Brarovo.Framework.UI.Common
{
    /// <summary>
    /// Разделитель в главном меню.
    /// </summary>
    public class MenuSeparator : BaseMenuItem
    {
        /// <summary>
        /// Carries no data; the item type alone marks the separator.
        /// </summary>
        public MenuSeparator()
        {
        }
    }
}
