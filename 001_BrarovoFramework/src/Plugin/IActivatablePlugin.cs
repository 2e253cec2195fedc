namespace Brarovo.Framework.Plugin
{
    /// <summary>
    /// Плагин, реализующий метод Activate. Призван объединить BO и GUI плагины.
    /// </summary>
    public interface IActivatablePlugin : IPlugin
    {
        /// <summary>
        /// Активирует плагин.
        /// </summary>
        void Activate();
    }
 }
