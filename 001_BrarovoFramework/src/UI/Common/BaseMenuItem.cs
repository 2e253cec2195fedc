using DevExpress.XtraNavBar;

namespace Brarovo.Framework.UI.Common
{
    /// <summary>
    /// Базовый класс для всех пунктов меню.
    /// </summary>
    public class BaseMenuItem
    {
        /// <summary>
        /// Ссылка на элемент в меню.
        /// </summary>
        public NavBarItem NavBarItem { get; set; }
    }
}
