using GarsaNex.PAW.Common;

namespace GarsaNex.PAW.Converters.Word.Verifiers.AltText.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("OnlyIfApplicable")]
        public GarsaNex.PAW.Common.VerifierBrowseMode BrowseMode
        {
            get
            {
                return ((GarsaNex.PAW.Common.VerifierBrowseMode)(this["BrowseMode"]));
            }
            set
            {
                this["BrowseMode"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\\.[^\\s\\.\\\"]+\\Z***\\A(\\w+\\s*){0,2}\\Z")]
        public string WarnForAltText
        {
            get
            {
                return ((string)(this["WarnForAltText"]));
            }
            set
            {
                this["WarnForAltText"] = value;
            }
        }
    }
}
