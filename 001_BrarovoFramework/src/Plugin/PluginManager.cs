using System.Collections.Generic;
using System.Linq;

namespace Brarovo.Framework.Plugin
{
	/// <summary>
	/// Плагины приложения, которые передаются поддерживающим их элементам управления.
	/// </summary>
	public sealed class PluginManager
	{
		public static readonly PluginManager Instance = new PluginManager();

		private PluginManager()
		{
		}

		/// <summary>
		/// Плагины приложения, например загруженные через LibsLoader.LoadLibs.
		/// </summary>
		public ICollection<IPlugin> Plugins { get; } = new List<IPlugin>();

		public void InjectSupportedPlugins(IExtendableControl control)
		{
			control.UsePlugins(Plugins.Where(control.IsPluginSupported).ToList());
		}
	}
}
