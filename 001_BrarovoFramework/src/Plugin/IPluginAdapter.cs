using System;

namespace Brarovo.Framework.Plugin
{
	/// <summary>
	/// Адаптер для конкретного плагина, позволяющий манипулировать приложением
	/// </summary>
    [Obsolete]
    public interface IPluginAdapter
	{
        /// <summary>
        /// Adapters check support first, then Activate a plugin, and Deactivate without arguments.
        /// </summary>
        bool IsSupportedPlugin(IPlugin plugin);
		void Activate(IPlugin plugin);
	    void Deactivate();
	}
}
