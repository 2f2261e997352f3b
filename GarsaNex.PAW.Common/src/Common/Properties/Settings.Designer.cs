namespace GarsaNex.PAW.Common.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.0.0.0")]
    public sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public Settings() {
        }
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("_~@#$%^&*-_+=|\\\\/.\"\'…")]
        public string RepeatedChars {
            get {
                return ((string)(this["RepeatedChars"]));
            }
            set {
                this["RepeatedChars"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public int RepeatedCharsMinRepetition {
            get {
                return ((int)(this["RepeatedCharsMinRepetition"]));
            }
            set {
                this["RepeatedCharsMinRepetition"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool CallReset {
            get {
                return ((bool)(this["CallReset"]));
            }
            set {
                this["CallReset"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<?xml version=""1.0"" encoding=""utf-8""?>
          <S2T>
          <map style=""Normal"" pdftag=""P"" />
          <map style=""No Spacing"" pdftag=""P"" />
          <map style=""Heading 1"" pdftag=""H1"" bookmark=""yes"" />
          <map style=""Heading 2"" pdftag=""H2"" bookmark=""yes"" />
          <map style=""Heading 3"" pdftag=""H3"" bookmark=""yes"" />
          <map style=""Heading 4"" pdftag=""H4"" bookmark=""yes"" />
          <map style=""Heading 5"" pdftag=""H5"" bookmark=""yes"" />
          <map style=""Heading 6"" pdftag=""H6"" bookmark=""yes"" />
          <map style=""Heading 7"" pdftag=""H7"" bookmark=""yes"" />
          <map style=""Heading 8"" pdftag=""H8"" bookmark=""yes"" />
          <map style=""Heading 9"" pdftag=""H9"" bookmark=""yes"" />
          <map style=""Heading 10"" pdftag=""H10"" bookmark=""yes"" />
          <map style=""Heading 11"" pdftag=""H11"" bookmark=""yes"" />
          <map style=""Heading 12"" pdftag=""H12"" bookmark=""yes"" />
          <map style=""Titre 1"" pdftag=""H1"" bookmark=""yes"" />
          <map style=""Titre 2"" pdftag=""H2"" bookmark=""yes"" />
          <map style=""Titre 3"" pdftag=""H3"" bookmark=""yes"" />
          <map style=""Titre 4"" pdftag=""H4"" bookmark=""yes"" />
          <map style=""Titre 5"" pdftag=""H5"" bookmark=""yes"" />
          <map style=""Titre 6"" pdftag=""H6"" bookmark=""yes"" />
          <map style=""Titre 7"" pdftag=""H7"" bookmark=""yes"" />
          <map style=""Titre 8"" pdftag=""H8"" bookmark=""yes"" />
          <map style=""Titre 9"" pdftag=""H9"" bookmark=""yes"" />
          <map style=""Titre 10"" pdftag=""H10"" bookmark=""yes"" />
          <map style=""Titre 11"" pdftag=""H11"" bookmark=""yes"" />
          <map style=""Titre 12"" pdftag=""H12"" bookmark=""yes"" />
          <map style=""Title"" pdftag=""H4"" bookmark=""yes"" />
          <map style=""Subtitle"" pdftag=""H2"" bookmark=""yes"" />
          <map style=""Subtle Emphasis"" pdftag=""H2"" bookmark=""yes"" />
          <map style=""Emphasis"" pdftag=""P"" />
          <map style=""Intense Emphasis"" pdftag=""P"" />
          <map style=""Strong"" pdftag=""P"" />
          <map style=""Quote"" pdftag=""Quote"" />
          <map style=""Caption"" pdftag=""Caption"" />
          <map style=""Intense Quote"" pdftag=""Quote"" />
          <map style=""Subtle Reference"" pdftag=""P"" />
          <map style=""Intense Reference"" pdftag=""P"" />
          <map style=""Book Title"" pdftag=""H1"" />
          <map style=""List Paragraph"" pdftag=""P"" />
          <map style=""List"" pdftag=""L"" />
          <map style=""Hyperlink"" pdftag=""Link"" />
          <map style=""Default Paragraph Font"" pdftag=""P"" />
          <map style=""Normal (Web)"" pdftag=""P"" />
          <map style=""Body Text Indent"" pdftag=""P"" />
          <map style=""No List"" pdftag=""P"" />
          <map style=""Body Text Indent 2"" pdftag=""P"" />
          <map style=""Body Text 3"" pdftag=""P"" />
          <map style=""Body Text 2"" pdftag=""P"" />
          <map style=""Balloon Text"" pdftag=""P"" />
          <map style=""Header"" pdftag=""P"" />
          <map style=""Page Number"" pdftag=""P"" />
          <map style=""Footer"" pdftag=""P"" />
          <map style=""Body Text"" pdftag=""P"" />
          <map style=""Body Text Indent 3"" pdftag=""P"" />
          <map style=""Table Normal"" pdftag=""P"" />
          <map style=""FollowedHyperlink"" pdftag=""P"" />
          <map style=""heading3char"" pdftag=""P"" />
          <map style=""Table Grid"" pdftag=""P"" />
          <map style=""TOC 8"" pdftag=""P"" />
          <map style=""TOC 9"" pdftag=""P"" />
          <map style=""P"" pdftag=""P"" />
          <map style=""List Bullet"" pdftag=""P"" />
          <map style=""whitenorm"" pdftag=""P"" />
          <map style=""1 / 1.1 / 1.1.1"" pdftag=""P"" />
          <map style=""TOC 6"" pdftag=""P"" />
          <map style=""TOC 7"" pdftag=""P"" />
          <map style=""TOC 5"" pdftag=""P"" />
          <map style=""TOC 2"" pdftag=""P"" />
          <map style=""Footnote Reference"" pdftag=""Reference"" />
          <map style=""TOC 4"" pdftag=""P"" />
          <map style=""TOC 3"" pdftag=""P"" />
          <map style=""TOC 1"" pdftag=""P"" />
          <map style=""style Heading 1 + Shadow"" pdftag=""P"" />
          <map style=""Footnote Text"" pdftag=""P"" />
          <map style=""Document Map"" pdftag=""P"" />
          <map style=""p"" pdftag=""P"" />
          <map style=""Heading"" pdftag=""P"" />
          <map style=""Index"" pdftag=""P"" />
          <map style=""Absatz-Standardschriftart"" pdftag=""P"" />
          <map style=""Calendar 4"" pdftag=""P"" />
          <map style=""Endnote Reference"" pdftag=""Reference"" />
          <map style=""Endnote Text"" pdftag=""P"" />
          <map style=""Index 1"" pdftag=""P"" />
          <map style=""TOA Heading"" pdftag=""P"" />
          <map style=""Index 2"" pdftag=""P"" />
          <map style=""_Equation Caption"" pdftag=""P"" />
          <map style=""WW-Absatz-Standardschriftart"" pdftag=""P"" />
          <map style=""Frame contents"" pdftag=""P"" />
          <map style=""WW-Absatz-Standardschriftart1"" pdftag=""P"" />
          <map style=""Body Text Char"" pdftag=""P"" />
          <map style=""t4"" pdftag=""P"" />
          <map style=""Header1"" pdftag=""P"" />
          <map style=""abstracts"" pdftag=""P"" />
          <map style=""abstract"" pdftag=""P"" />
          <map style=""heading ltrc"" pdftag=""P"" />
          <map style=""Date"" pdftag=""P"" />
          <map style=""presenter"" pdftag=""P"" />
          <map style=""table separator"" pdftag=""P"" />
          <map style=""HTML Typewriter"" pdftag=""P"" />
          <map style=""Block Text"" pdftag=""P"" />
          <map style=""HTML Body"" pdftag=""P"" />
          <map style=""Plain Text"" pdftag=""P"" />
          <map style=""HTML Code Def"" pdftag=""P"" />
          <map style=""paper title"" pdftag=""P"" />
          <map style=""spss output"" pdftag=""P"" />
          <map style=""List Bullet 4"" pdftag=""P"" />
          <map style=""List Bullet 2"" pdftag=""P"" />
          <map style=""List Bullet 5"" pdftag=""P"" />
          <map style=""List Number 4"" pdftag=""P"" />
          <map style=""List Number 5"" pdftag=""P"" />
          <map style=""List Number 2"" pdftag=""P"" />
          <map style=""List Number"" pdftag=""P"" />
          <map style=""List Number 3"" pdftag=""P"" />
          <map style=""List Bullet 3"" pdftag=""P"" />
          <map style=""ec_infoheader"" pdftag=""P"" />
          <map style=""Calendar 3"" pdftag=""P"" />
          <map style=""Body Text First Indent"" pdftag=""P"" />
          <map style=""List 2"" pdftag=""P"" />
          <map style=""TOC Heading"" pdftag=""P"" />
          <map style=""Index 3"" pdftag=""P"" />
          <map style=""Salutation"" pdftag=""P"" />
          <map style=""Envelope Address"" pdftag=""P"" />
          <map style=""Closing"" pdftag=""P"" />
          <map style=""Comment Text"" pdftag=""P"" />
          <map style=""Default"" pdftag=""P"" />
          <map style=""HTML Preformatted"" pdftag=""P"" />
          <map style=""Body Text 1"" pdftag=""P"" />
          <map style=""Table of Figures"" pdftag=""P"" />
          <map style=""List Continue 2"" pdftag=""P"" />
          <map style=""Index 7"" pdftag=""P"" />
          <map style=""Index Heading"" pdftag=""P"" />
          <map style=""List Continue 4"" pdftag=""P"" />
          <map style=""Body Text First Indent 2"" pdftag=""P"" />
          <map style=""List Continue"" pdftag=""P"" />
          <map style=""tx1"" pdftag=""P"" />
          <map style=""List 3"" pdftag=""P"" />
          <map style=""Signature"" pdftag=""P"" />
          <map style=""Index 9"" pdftag=""P"" />
          <map style=""t1"" pdftag=""P"" />
          <map style=""Index 6"" pdftag=""P"" />
          <map style=""List 4"" pdftag=""P"" />
          <map style=""Index 4"" pdftag=""P"" />
          <map style=""Envelope Return"" pdftag=""P"" />
          <map style=""Normal Indent"" pdftag=""P"" />
          <map style=""HTML Address"" pdftag=""P"" />
          <map style=""Index 5"" pdftag=""P"" />
          <map style=""Macro Text"" pdftag=""P"" />
          <map style=""List 5"" pdftag=""P"" />
          <map style=""m1"" pdftag=""P"" />
          <map style=""Note Heading"" pdftag=""Note"" />
          <map style=""Table of Authorities"" pdftag=""P"" />
          <map style=""List Continue 3"" pdftag=""P"" />
          <map style=""List Continue 5"" pdftag=""P"" />
          <map style=""b1"" pdftag=""P"" />
          <map style=""Message Header"" pdftag=""P"" />
          <map style=""Index 8"" pdftag=""P"" />
          <map style=""E-mail Signature"" pdftag=""P"" />
          <map style=""Puces"" pdftag=""P"" />
          <map style=""WW8Num21z2"" pdftag=""P"" />
          <map style=""WW8Num14z1"" pdftag=""P"" />
          <map style=""WW8Num18z0"" pdftag=""P"" />
          <map style=""WW8Num17z0"" pdftag=""P"" />
          <map style=""WW8Num12z0"" pdftag=""P"" />
          <map style=""Normal pt forme 1"" pdftag=""P"" />
          <map style=""WW8Num29z1"" pdftag=""P"" />
          <map style=""Table des matières niveau 10"" pdftag=""P"" />
          <map style=""normalsmall1"" pdftag=""P"" />
          <map style=""WW8Num26z1"" pdftag=""P"" />
          <map style=""WW8Num15z2"" pdftag=""P"" />
          <map style=""WW8Num31z2"" pdftag=""P"" />
          <map style=""WW8Num28z2"" pdftag=""P"" />
          <map style=""Objet du commentaire Car"" pdftag=""P"" />
          <map style=""Retrait corps de texte 21"" pdftag=""P"" />
          <map style=""CODE"" pdftag=""Code"" />
          <map style=""WW8Num27z0"" pdftag=""P"" />
          <map style=""WW8Num19z2"" pdftag=""P"" />
          <map style=""Article"" pdftag=""P"" />
          <map style=""WW8Num23z0"" pdftag=""P"" />
          <map style=""WW8Num36z0"" pdftag=""P"" />
          <map style=""WW8Num11z0"" pdftag=""P"" />
          <map style=""WW8Num31z0"" pdftag=""P"" />
          <map style=""HTML Acronym"" pdftag=""P"" />
          <map style=""Retrait corps de texte 31"" pdftag=""P"" />
          <map style=""nobold"" pdftag=""P"" />
          <map style=""cataloguedetail-doctitle"" pdftag=""P"" />
          <map style=""WW8Num29z2"" pdftag=""P"" />
          <map style=""style texte"" pdftag=""P"" />
          <map style=""WW8Num40z2"" pdftag=""P"" />
          <map style=""champs"" pdftag=""P"" />
          <map style=""HTML Code"" pdftag=""P"" />
          <map style=""Revision"" pdftag=""P"" />
          <map style=""WW8Num14z0"" pdftag=""P"" />
          <map style="" Car Car"" pdftag=""P"" />
          <map style=""q1"" pdftag=""P"" />
          <map style=""Légende1"" pdftag=""P"" />
          <map style=""WW8Num19z0"" pdftag=""P"" />
          <map style=""Légende2"" pdftag=""P"" />
          <map style=""WW8Num4z0"" pdftag=""P"" />
          <map style=""WW8Num21z0"" pdftag=""P"" />
          <map style=""para"" pdftag=""P"" />
          <map style=""Table text"" pdftag=""P"" />
          <map style=""Contenu du cadre"" pdftag=""P"" />
          <map style=""WW8Num36z1"" pdftag=""P"" />
          <map style=""style tableau"" pdftag=""P"" />
          <map style=""WW8Num30z1"" pdftag=""P"" />
          <map style=""WW8Num22z0"" pdftag=""P"" />
          <map style=""WW8Num4z2"" pdftag=""P"" />
          <map style=""WW8Num12z2"" pdftag=""P"" />
          <map style=""WW8Num4z1"" pdftag=""P"" />
          <map style=""WW8NumSt35z0"" pdftag=""P"" />
          <map style=""Commentaire1"" pdftag=""P"" />
          <map style=""WW8Num10z1"" pdftag=""P"" />
          <map style=""WW8Num28z1"" pdftag=""P"" />
          <map style=""Légende3"" pdftag=""P"" />
          <map style=""Marque de commentaire1"" pdftag=""P"" />
          <map style=""Titre1 autres sous-sous-section"" pdftag=""P"" />
          <map style=""Normal arial 11"" pdftag=""P"" />
          <map style=""WW8Num3z2"" pdftag=""P"" />
          <map style=""Police par défaut3"" pdftag=""P"" />
          <map style=""WW8Num3z0"" pdftag=""P"" />
          <map style=""WW8Num3z1"" pdftag=""P"" />
          <map style=""Texte brut1"" pdftag=""P"" />
          <map style=""WW8Num40z1"" pdftag=""P"" />
          <map style=""Liste à puces1"" pdftag=""P"" />
          <map style=""WW8Num31z1"" pdftag=""P"" />
          <map style=""WW8Num33z0"" pdftag=""P"" />
          <map style=""e1"" pdftag=""P"" />
          <map style=""WW8Num27z2"" pdftag=""P"" />
          <map style=""WW8Num6z0"" pdftag=""P"" />
          <map style=""Note"" pdftag=""Note"" />
          <map style=""WW8Num36z2"" pdftag=""P"" />
          <map style=""WW8Num27z1"" pdftag=""P"" />
          <map style=""Titre 1 mod"" pdftag=""P"" />
          <map style=""WW8Num30z2"" pdftag=""P"" />
          <map style=""WW8Num22z1"" pdftag=""P"" />
          <map style=""WW8Num15z0"" pdftag=""P"" />
          <map style=""print expandtree"" pdftag=""P"" />
          <map style=""WW8Num25z0"" pdftag=""P"" />
          <map style=""em3p01"" pdftag=""P"" />
          <map style=""WW8Num20z0"" pdftag=""P"" />
          <map style=""WW8Num8z0"" pdftag=""P"" />
          <map style=""WW8Num22z2"" pdftag=""P"" />
          <map style=""Titre 1 autres sous-section"" pdftag=""P"" />
          <map style=""WW8Num10z2"" pdftag=""P"" />
          <map style=""Fort"" pdftag=""P"" />
          <map style=""style Figure"" pdftag=""P"" />
          <map style=""Normal 12"" pdftag=""P"" />
          <map style=""WW8Num5z0"" pdftag=""P"" />
          <map style=""Retrait 1re ligne1"" pdftag=""P"" />
          <map style=""Police par défaut2"" pdftag=""P"" />
          <map style=""Titre de tableau"" pdftag=""P"" />
          <map style=""Police par défaut1"" pdftag=""P"" />
          <map style=""WW8Num21z1"" pdftag=""P"" />
          <map style=""WW8Num7z0"" pdftag=""P"" />
          <map style=""WW8Num33z1"" pdftag=""P"" />
          <map style=""WW8Num26z0"" pdftag=""P"" />
          <map style=""WW8Num28z0"" pdftag=""P"" />
          <map style=""WW8Num10z0"" pdftag=""P"" />
          <map style=""Caractère de note de bas de page"" pdftag=""P"" />
          <map style=""Comment Subject"" pdftag=""P"" />
          <map style=""WW8Num15z1"" pdftag=""P"" />
          <map style=""WW8Num12z1"" pdftag=""P"" />
          <map style=""WW8Num40z0"" pdftag=""P"" />
          <map style=""WW8Num14z2"" pdftag=""P"" />
          <map style=""WW8Num13z0"" pdftag=""P"" />
          <map style=""Table des illustrations1"" pdftag=""P"" />
          <map style=""WW8Num24z0"" pdftag=""P"" />
          <map style=""style Annexe"" pdftag=""P"" />
          <map style=""WW8Num33z2"" pdftag=""P"" />
          <map style=""WW8Num29z0"" pdftag=""P"" />
          <map style=""Titre de section"" pdftag=""P"" />
          <map style=""WW8Num26z2"" pdftag=""P"" />
          <map style=""WW8Num19z1"" pdftag=""P"" />
          <map style=""Contenu de tableau"" pdftag=""P"" />
          <map style=""Répertoire"" pdftag=""P"" />
          <map style=""WW8Num30z0"" pdftag=""P"" />
          <map style=""Heading 3 Char"" pdftag=""P"" />
          <map style=""Body Text 2 Char"" pdftag=""P"" />
<map style=""Table Caption"" pdftag=""Caption"" />
<map style=""Table Title Caption"" pdftag=""Caption"" />
          </S2T>")]
        public string StyleMap {
            get {
                return ((string)(this["StyleMap"]));
            }
            set {
                this["StyleMap"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://downloads.vendor.example/download/PAW/")]
        public string UpdateURL {
            get {
                return ((string)(this["UpdateURL"]));
            }
            set {
                this["UpdateURL"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UpdateCheckDate {
            get {
                return ((string)(this["UpdateCheckDate"]));
            }
            set {
                this["UpdateCheckDate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Setting {
            get {
                return ((string)(this["Setting"]));
            }
            set {
                this["Setting"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://activation.vendor.example/customers/PAW/ProductNewActivation.aspx" +
            "?app=")]
        public string URL {
            get {
                return ((string)(this["URL"]));
            }
            set {
                this["URL"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://activation.vendor.example/documents/GetDate.aspx")]
        public string GetDateURL {
            get {
                return ((string)(this["GetDateURL"]));
            }
            set {
                this["GetDateURL"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://test-portal.vendor.example/customers/PAW/ProductNewActivation.as" +
            "px?app=")]
        public string URLTest {
            get {
                return ((string)(this["URLTest"]));
            }
            set {
                this["URLTest"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://test-portal.vendor.example/documents/GetDate.aspx")]
        public string GetDateURLTest {
            get {
                return ((string)(this["GetDateURLTest"]));
            }
            set {
                this["GetDateURLTest"] = value;
            }
        }
    }
}
