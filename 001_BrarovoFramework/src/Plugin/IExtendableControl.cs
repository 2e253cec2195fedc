/*
 * Contract for controls that accept a plugin sequence and test single plugins for support.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace Brarovo.Framework.Plugin {
    public interface IExtendableControl {
        void UsePlugins([NotNull] IEnumerable<IPlugin> plugins);

        bool IsPluginSupported([NotNull] IPlugin plugin);
    }
}
