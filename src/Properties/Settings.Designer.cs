namespace TallyConsoleApplication.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.3.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public string TSIOpenWidthSetting {
            get {
                return ((string)(this["TSIOpenWidthSetting"]));
            }
            set {
                this["TSIOpenWidthSetting"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Open TSI-4000 Configuration")]
        public string TSIOpenAdvanced {
            get {
                return ((string)(this["TSIOpenAdvanced"]));
            }
            set {
                this["TSIOpenAdvanced"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public string TSIOpenWidth {
            get {
                return ((string)(this["TSIOpenWidth"]));
            }
            set {
                this["TSIOpenWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Open TSI-4000 Configuration")]
        public string TSIOpenAdvancedSetting {
            get {
                return ((string)(this["TSIOpenAdvancedSetting"]));
            }
            set {
                this["TSIOpenAdvancedSetting"] = value;
            }
        }
    }
}
