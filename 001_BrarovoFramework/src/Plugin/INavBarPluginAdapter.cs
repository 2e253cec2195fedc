/*
 * Plugin adapter contract that adds a read-only MenuGroup property, without a null annotation.
 */
using Brarovo.Framework.UI.Common;

namespace Brarovo.Framework.Plugin
{
	public interface INavBarPluginAdapter:IPluginAdapter
	{
		MenuGroup MenuGroup { get; }
	}
}
