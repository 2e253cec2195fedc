using System.Drawing;
using DevExpress.XtraNavBar;
using JetBrains.Annotations;

namespace Brarovo.Framework.UI.Common
{
    /// <summary>
    /// Группа пунктов меню (иерархия страниц из левой панели).
    /// </summary>
    public class MenuGroup
    {
        /// <summary>
        /// Конструктор из всех полей
        /// </summary>
        /// <param name="groupName">имя группы</param>
        /// <param name="menuItems">пункты группы</param>
        /// <param name="groupId">
        /// Id должен быть уникальным и стабильным.
        /// Используется для идентификации плиток в панели "Избранное".
        /// </param>
        /// <param name="defaultStartPageTileItemsColor">Цвет по умолчанию для плиток в панели "Избранное" из этой группы</param>
        public MenuGroup(string groupName, BaseMenuItem[] menuItems, [NotNull] string groupId, Color? defaultStartPageTileItemsColor = null)
        {
            // The constructor only copies its arguments; groupId is not checked here, so
            // uniqueness and stability are up to the caller.
            Name = groupName;
            Items = menuItems;
            Id = groupId;
            DefaultStartPageTileItemsColor = defaultStartPageTileItemsColor;
        }

        public string Name { get; set; }
        public BaseMenuItem[] Items { get; set; }
        /// <summary>
        /// Left null by the constructor and assigned separately from this object.
        /// </summary>
        public NavBarGroup NavBarGroup { get; set; }
        /// <summary>
        /// Null means the group gives its favourites tiles no default colour.
        /// </summary>
        public Color? DefaultStartPageTileItemsColor { get; set; }
        public string Id { get; set; }

        /// <summary>
        /// May be null when the group has no icon.
        /// </summary>
        [CanBeNull]
        public Image Icon { get; set; }
    }
}
