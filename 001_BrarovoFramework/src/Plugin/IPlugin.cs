namespace Brarovo.Framework.Plugin {
    /// <summary>
    /// Root contract for all plugins; each receives its adapter through SetAdapter.
    /// </summary>
    public interface IPlugin {
        /// <summary>
        ///     Sets the passed adapter to the plugin.
        /// </summary>
        void SetAdapter(IPluginAdapter adapter);
    }
}
