/*
 * Describes one main-menu entry whose Tag holds a tab page, a delegate or a nested MenuItem, along
 * with its display name, show mode and an Id. Each constructor stores these values and then calls
 * SetId, which inspects the call stack to build the Id from the code that created the item.
 */
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace Brarovo.Framework.UI.Common
{
    /// <summary>
    /// Пункт основного меню – страница или обработчик
    /// </summary>
    public class MenuItem : BaseMenuItem
    {
        public MenuItem(BaseTabPage tabPage, ItemShowMode showMode = DefaultItemShowMode, string qualifyingId = null)
        {
            Name = tabPage.TabBaseName;
            Tag = tabPage;
            ShowMode = showMode;

            SetId(qualifyingId);
        }

        public MenuItem(string itemName, System.Delegate action, ItemShowMode showMode = DefaultItemShowMode, string qualifyingId = null)
        {
            Name = itemName;
            Tag = action;
            ShowMode = showMode;

            SetId(qualifyingId);
        }

        public MenuItem(string itemName, MenuItem nestedMenuItem, ItemShowMode showMode = DefaultItemShowMode, string qualifyingId = null)
        {
            Name = itemName;
            Tag = nestedMenuItem;
            ShowMode = showMode;

            SetId(qualifyingId);
        }

        /// <summary>
        /// An explicit qualifyingId replaces the caller's method name, but the caller's type still
        /// prefixes the Id.
        /// </summary>
        private void SetId(string qualifyingId = null)
        {
            var id = Name;
            var trace = new StackTrace();
            var frames = trace.GetFrames();
            if (frames != null)
            {
                var menuItemType = typeof (MenuItem);
                // Skips frames whose method belongs to MenuItem or a subclass, so a derived
                // constructor chaining here is not taken as the creator.
                var methodBase = frames.First(frame => !menuItemType.IsAssignableFrom(frame.GetMethod().DeclaringType)).GetMethod();
                if (methodBase.DeclaringType != null)
                {
                    if (string.IsNullOrEmpty(qualifyingId))
                    {
                        var methodName = methodBase.Name;
                        // A property getter appears on the stack as get_X; for example, an item
                        // created inside getter Orders of class App.Menus gets Id "App.Menus
                        // Orders".
                        if (methodBase.IsSpecialName && methodName.StartsWith("get_"))
                            methodName = methodName.Substring(4);
                        qualifyingId = methodName;
                    }
                    id = methodBase.DeclaringType.FullName + " " + qualifyingId;
                }
            }
            // Without stack frames or a declaring type, the Id falls back to Name.
            Id = id;
        }


        public const ItemShowMode DefaultItemShowMode = ItemShowMode.SHOW_IF_ONE;

        public string Name { get; private set; }
        public object Tag { get; private set; }

        public ItemShowMode ShowMode { get; private set; }

        public string Id { get; set; }

        public enum ItemShowMode
        {
            SHOW_IF_ONE = 0,
            SHOW_IF_ALL
        }
    }
}
