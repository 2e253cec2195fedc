namespace Brarovo.Framework.UI.Common
{
    /// <summary>
    /// Пункт меню, содержащий название группы пунктов меню.
    /// </summary>
    public class MenuSubGroupLabel : BaseMenuItem
    {
        /// <summary>
        /// Only a caption; it opens no page and runs no action.
        /// </summary>
        public MenuSubGroupLabel(string labelName)
        {
            Name = labelName;
        }

        public string Name { get; set; }
    }
}
