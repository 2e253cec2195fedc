/*
 * Plugin contract that adds a MenuGroup property annotated as never null.
 */
using Brarovo.Framework.UI.Common;
using JetBrains.Annotations;

namespace Brarovo.Framework.Plugin
{
    public interface INavBarPlugin : IPlugin
    {
        [NotNull]
        MenuGroup MenuGroup { get; }
    }
}
