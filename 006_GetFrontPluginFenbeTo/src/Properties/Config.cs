/*
 * Typed access to the QrUrl and BackUrl settings, built on ApplicationSettingsBase. Default
 * returns one shared synchronized instance. Each property reads and writes the settings store
 * through a string key equal to its own name.
 */
namespace Get.Front.Plugin.FenbeTo.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.5.0.0")]
    internal sealed partial class Config : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Synchronized wraps the instance so that concurrent access to settings is serialized; the
        /// instance is created once, when the class is first initialized.
        /// </summary>
        private static Config defaultInstance = ((Config)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Config())));
        
        public static Config Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// User-scoped, so a saved value is kept per user and replaces the default given in the
        /// attribute. QrUrl is the base of the cheque QR link.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://qr.service.example")]
        public string QrUrl {
            get {
                return ((string)(this["QrUrl"]));
            }
            set {
                this["QrUrl"] = value;
            }
        }
        
        /// <summary>
        /// BackUrl is the base that ApiClient appends /api/postback/ to for every order post.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://backend.service.example")]
        public string BackUrl {
            get {
                return ((string)(this["BackUrl"]));
            }
            set {
                this["BackUrl"] = value;
            }
        }
    }
}
