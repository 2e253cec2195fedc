namespace Get.Plugin.OrderTypeChanger.Properties {

    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.12.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("57a8e96d-819f-4a6d-81b2-df987b8e29d3")]
        public global::System.Guid DeliveryOrderTypeId {
            get {
                return ((global::System.Guid)(this["DeliveryOrderTypeId"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("e4029795-5fd2-456d-afc6-e6dc78940551")]
        public global::System.Guid PickupOrderTypeId {
            get {
                return ((global::System.Guid)(this["PickupOrderTypeId"]));
            }
        }
    }
}
