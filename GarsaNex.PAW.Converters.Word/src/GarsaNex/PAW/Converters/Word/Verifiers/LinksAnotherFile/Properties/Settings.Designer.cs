using GarsaNex.PAW.Common;

namespace GarsaNex.PAW.Converters.Word.Verifiers.LinksAnotherFile.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("OnlyIfApplicable")]
        public VerifierBrowseMode BrowseMode {
            get {
                return ((VerifierBrowseMode)(this["BrowseMode"]));
            }
            set {
                this["BrowseMode"] = value;
            }
        }
    }
}
