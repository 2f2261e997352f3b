/*
 * Provides the shared test environment and tests the common library's checkpoint panel, report,
 * preferences, about box, and small XML and geometry helpers. Installation.Run copies Settings.xml
 * into the common application data folder, sets three registry values, clears static caches, and
 * runs the action on an STA thread while an Application.Idle hook answers modal forms. Afterwards
 * it puts the settings and registry back and rethrows any failure. Panel tests build a dynamic
 * assembly of checkpoint types from Verifiers.xml, set Globals to a StandInConverter and the
 * chosen standard, and construct a VerifierParent from them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using AssemblyBuilderAccess = System.Reflection.Emit.AssemblyBuilderAccess;
using CustomAttributeBuilder = System.Reflection.Emit.CustomAttributeBuilder;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.Common.VerifierContainer;
using Microsoft.Win32;
using Xunit;

namespace PAW.Tests
{
    /// <summary>
    /// Lays out what the installer leaves behind (Settings.xml from data/, registry values AppFolder,
    /// VerifiersLocation, WorkingFolder, the report XSL), runs code on an STA thread while a hook
    /// answers every modal dialog, and restores everything after.
    /// </summary>
    internal static class Installation
    {
        public static readonly string Data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
        public static readonly string SettingsPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "GarsaNex", "PAW", "Settings.xml");
        /// <summary>
        /// Replaced at the start of each Run, so it holds only the latest run's dialogs. Tests read
        /// it after Run returns.
        /// </summary>
        public static List<string> Dialogs = new List<string>();

        /// <summary>Runs action; modal forms are passed to answer (default: cancel) and their titles recorded.</summary>
        public static void Run(Action action, Func<Form, bool> answer = null)
        {
            Dialogs = new List<string>();
            // The previous settings bytes are kept, or null if there was no file, so the file can
            // be restored or deleted after the run.
            byte[] oldSettings = File.Exists(SettingsPath) ? File.ReadAllBytes(SettingsPath) : null;
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsPath));
            File.Copy(Path.Combine(Data, "Settings.xml"), SettingsPath, true);
            // Caches are cleared after the copy, so the code under test reads the fresh
            // Settings.xml instead of values kept from an earlier run.
            ResetCaches();
            RegistryKey key = Registry.LocalMachine.CreateSubKey(RegistryUtility.APPLICATION_REG_KEY);
            // The old values are recorded, with null for absent ones, so values that were absent
            // before are deleted afterwards instead of being left set.
            var oldValues = new[] { "AppFolder", "VerifiersLocation", "WorkingFolder" }.ToDictionary(n => n, n => key.GetValue(n));
            // AppFolder ends in exactly one separator because callers append file names directly
            // to it, as Host does with the converter DLL names.
            key.SetValue("AppFolder", AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\') + Path.DirectorySeparatorChar);
            key.SetValue("VerifiersLocation", Data);
            key.SetValue("WorkingFolder", Path.GetTempPath());
            // Idle fires again and again while a dialog stays open. handled makes sure each form
            // is recorded and answered only once.
            var handled = new HashSet<Form>();
            Exception error = null;
            EventHandler hook = (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    // Only visible modal forms are answered. HashSet.Add returns false for a form
                    // that has already been seen.
                    if (!f.Modal || !f.Visible || !handled.Add(f)) continue;
                    // Forms with a non-public msgbox_text field record their title and that text,
                    // as "title: text". Other forms record only their title.
                    var text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    Dialogs.Add(text == null ? f.Text : f.Text + ": " + text.GetValue(f));
                    // Cancel is set unless answer took the form. Setting DialogResult on a modal
                    // form ends its ShowDialog.
                    if (answer == null || !answer(f)) f.DialogResult = DialogResult.Cancel;
                }
            };
            // Windows Forms dialogs need an STA thread. Exceptions are caught on that thread and
            // rethrown on the caller's thread once the state is restored.
            var thread = new Thread(() =>
            {
                Application.Idle += hook;
                try { action(); } catch (Exception e) { error = e; }
                finally { Application.Idle -= hook; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // A run still going after two minutes counts as hung. The registry and settings are
            // restored before the assertion reports it.
            bool ended = thread.Join(TimeSpan.FromMinutes(2));
            foreach (var pair in oldValues)
            {
                if (pair.Value == null) key.DeleteValue(pair.Key, false); else key.SetValue(pair.Key, pair.Value);
            }
            key.Close();
            if (oldSettings != null) File.WriteAllBytes(SettingsPath, oldSettings); else File.Delete(SettingsPath);
            ResetCaches();
            Assert.True(ended, "the run did not end");
            // Wrapping the error keeps the original exception, with its stack, as InnerException.
            if (error != null) throw new TargetInvocationException(error);
        }

        /// <summary>XmlSettingDocument, Utilities and ResourceManager (the version) keep what they read first for the whole process.</summary>
        private static void ResetCaches()
        {
            // Invoking the type initializer again re-runs ResourceManager's static constructor,
            // reloading what it read.
            typeof(ResourceManager).TypeInitializer.Invoke(null, null);
            typeof(XmlSettingDocument).GetField("_xmlDocument", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(Utilities).GetField("_screenReaderMode", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            // Single throws unless exactly one control with that name exists anywhere below
            // parent.
            return (T)parent.Controls.Find(name, true).Single();
        }
    }

    /// <summary>Plays the loaded Word converter for the panel (application type, page count, saving).</summary>
    public class StandInConverter : IDocumentConverter
    {
        public Globals.enOfficeAppType SupportedApp { get; set; } = Globals.enOfficeAppType.Word;
        public string AppVersion => "16.0";
        public int PageCount => 3;
        public object OfficeApplicationObject { get; set; }
        public object ActiveOfficeWindow => null;
        public string DocName => "Report.docx";
        public string DocPath => Path.GetTempPath();
        public bool IsPAWView => true;
        public bool AllVerifiersPassed => true;
        public bool AllTablesVerified => true;
        public bool DocumentChanged => false;
        public bool InternalEMFProcessing => false;
        /// <summary>
        /// Handlers are never stored, so these events never fire.
        /// </summary>
        public event EventHandler CloseEvent { add { } remove { } }
        public event EventHandler OpenEvent { add { } remove { } }
        public bool IsSupportedApplication(object app) => true;
        public bool ValidateDocument(ref string error) => true;
        public void Initialize() { }
        public void SwitchToPAWView() { }
        public void RestoreUserView() { }
        public void OfficeActivate() { }
        public void PrePDFGeneration(ProgressDialog pd) { }
        public void TagDocument(ProgressDialog pd) { }
        public void GeneratePDF(string pdfFileName, object fixedFormatObject, ProgressDialog pd) { }
        public void PostPDFGeneration(ProgressDialog pd) { }
        public string GetDocumentHash() => "";
        public bool InvalidateDocumentCash() => true;
        public void ResetVerificationData() { }
        public void ResetDocumentToClose() { }
        public void CleanUpGlobalDocumentData() { }
        public void CloseDocument() { }
        public bool IsEditing() => false;
        public void SaveOfficeDoc(bool versionChange) { }
    }

    /// <summary>A checkpoint form with nothing to check (applies, no tasks).</summary>
    public class StandInVerifier : VerifierBase { }

    [Collection("Settings.xml")]
    public class CommonTests
    {
        /// <summary>
        /// The Word converter's checkpoint classes, as the panel finds them: [Plugin(Verifier)] types in an
        /// assembly named like the converter, whose namespace segments are the BIN of Verifiers.xml
        /// ("Checkpoints." + BIN here, so the converter's own checkpoints are not picked).
        /// </summary>
        private static readonly Lazy<Assembly> WordCheckpoints = new Lazy<Assembly>(() =>
        {
            // Builds one checkpoint type per Word BIN. Lazy builds the assembly only once per
            // process, so every panel test shares the same types.
            var xml = new XmlDocument();
            xml.Load(Path.Combine(Installation.Data, "Verifiers.xml"));
            var assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("GarsaNex.PAW.Converters.Word.Checkpoints"), AssemblyBuilderAccess.Run);
            var module = assembly.DefineDynamicModule("Checkpoints");
            var plugin = new CustomAttributeBuilder(typeof(PluginAttribute).GetConstructor(new[] { typeof(PluginType) }), new object[] { PluginType.Verifier });
            // Only Verifier entries without a PP attribute count, e.g. BIN ColorContrast gives
            // GarsaNex.PAW.Converters.Word.Checkpoints.ColorContrast.frmCheck.
            foreach (XmlNode bin in xml.SelectNodes("//Verifier[not(@PP)]/BIN"))
            {
                var type = module.DefineType("GarsaNex.PAW.Converters.Word.Checkpoints." + bin.InnerText + ".frmCheck", TypeAttributes.Public, typeof(StandInVerifier));
                type.DefineDefaultConstructor(MethodAttributes.Public);
                type.SetCustomAttribute(plugin);
                type.CreateType();
            }
            return assembly;
        });

        private static VerifierParent NewPanel(string standard)
        {
            // Reading GetTypes forces the Lazy to build the assembly, so it already exists in the
            // AppDomain when the panel searches for checkpoint types.
            WordCheckpoints.Value.GetTypes();
            // The converter, status callback and selected standard are set in Globals before the
            // panel is constructed.
            Globals.CONVERTER = new StandInConverter();
            Globals.StatusEvent = (progress, max, message) => { };
            Globals.SelectedRadioButton = standard;
            CheckpointFile.Layout("Checkpoints.");
            return new VerifierParent();
        }

        [Fact]
        public void PanelBuildsTheCheckpointTreeOfTheSelectedStandard()
        {
            Installation.Run(() =>
            {
                using (VerifierParent panel = NewPanel("WCAG 2.0"))
                {
                    TreeView tree = Installation.Find<TreeView>(panel, "treVerifiers");
                    // Content Preparation is always listed, together with the chosen standard
                    // only.
                    Assert.Equal(new[] { "Content Preparation", "WCAG 2.0" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
                    TreeNode wcag = tree.Nodes[1];
                    Assert.Equal(new[] { "Level A", "Level AA" }, wcag.Nodes.Cast<TreeNode>().Select(n => n.Text));
                    Assert.Equal(new[] { "Color Contrast", "Scanned Images" }, wcag.Nodes[1].Nodes.Cast<TreeNode>().Select(n => n.Text));
                    // Nodes are nested as category, then level, then checkpoint. Flattening two
                    // levels down gives 17 checkpoints across both categories.
                    TreeNode[] checkpoints = tree.Nodes.Cast<TreeNode>().SelectMany(c => c.Nodes.Cast<TreeNode>()).SelectMany(s => s.Nodes.Cast<TreeNode>()).ToArray();
                    Assert.Equal(6 + 11, checkpoints.Length);
                    // Each checkpoint node's Tag is a Plugin whose instance comes from the dynamic
                    // assembly's StandInVerifier subclasses.
                    Assert.All(checkpoints, n => Assert.IsAssignableFrom<StandInVerifier>(((Plugin)n.Tag).PluginInterface));
                    Assert.Equal("GarsaNex.PAW.Converters.Word.Checkpoints.ColorContrast.frmCheck", ((Plugin)wcag.Nodes[1].Nodes[0].Tag).Path);
                }
            });
            Assert.Empty(Installation.Dialogs);
        }

        [Fact]
        public void StartingOverClearsEveryCheckpointsResettingFlag()
        {
            Installation.Run(() =>
            {
                using (VerifierParent panel = NewPanel("Section 508"))
                {
                    TreeView tree = Installation.Find<TreeView>(panel, "treVerifiers");
                    // With Section 508 chosen, no Content Preparation category is shown.
                    Assert.Equal(new[] { "Section 508" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
                    panel.ResetTasksAndStartOver();
                    // The single Section 508 category's first child holds its three checkpoints.
                    var verifiers = tree.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().Select(n => (VerifierBase)((Plugin)n.Tag).PluginInterface).ToList();
                    Assert.Equal(3, verifiers.Count);
                    // After starting over, none of the checkpoints may still have Resetting set.
                    Assert.All(verifiers, v => Assert.False(v.Resetting));
                }
            });
        }

        [Fact]
        public void ReportListsTheVerifiedCheckpoints()
        {
            // A unique folder per run holds the report and the document name used for verification
            // data.
            string folder = Path.Combine(Path.GetTempPath(), "paw-report-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string report = Path.Combine(folder, "Report.html");
            string xsl = null;
            try
            {
                Installation.Run(() =>
                {
                    using (VerifierParent panel = NewPanel("WCAG 2.0"))
                    using (var host = new Form())
                    {
                        host.Controls.Add(panel);
                        host.Show();
                        // The panel's XSL path receives the report stylesheet from data/. The
                        // finally block deletes it again.
                        xsl = panel.XSLPath;
                        File.Copy(Path.Combine(Installation.Data, "OfficeHTML.xsl"), xsl, true);
                        Globals.TempDocName = folder + "\\Report.docx";
                        Globals.LastAuthor = "Tester";
                        panel.Initialize(VerifiersUtility.GetVerificationDataXmlDoc("Report.docx"));
                        panel.StartVerification();
                        // One Next step completes the first checkpoint, so the report shows it
                        // Passed by Tester and the remaining checkpoints as Not verified.
                        Installation.Find<Button>(panel, "btnNextCheckpoint").PerformClick();
                        Installation.Find<Button>(panel, "btnGenerateReport").PerformClick();
                        panel.ShowVerificationRest = true; // as the add-in shows it, with its listener
                        panel.AddClearVerificationListener((s, e) => { });
                        Installation.Find<Button>(panel, "btnClearVerificationData").PerformClick();
                        // Once the verification data is cleared, report generation must no longer
                        // be available.
                        Assert.False(Installation.Find<Button>(panel, "btnGenerateReport").Enabled);
                    }
                }, dialog => SaveAs(dialog, report));

                // The only dialog is the save dialog, which SaveAs answers with the report path.
                Assert.Equal(new[] { "Save Html Files" }, Installation.Dialogs);
                // Whitespace between tags is removed so sequences of cells can be matched as one
                // string.
                string html = System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(report), @">\s+<", "><");
                Assert.Contains("<td>Report.docx</td>", html);
                Assert.Contains("<td>WCAG 2.0</td>", html);
                Assert.Contains("<td>3</td>", html);
                Assert.Contains("<td>Heading Styles</td><td>Passed</td><td>Tester</td>", html);
                Assert.Contains("<td>Style Mapping</td><td>Not verified</td>", html);
            }
            finally
            {
                if (xsl != null) File.Delete(xsl);
                Directory.Delete(folder, true);
            }
        }

        /// <summary>Fills in the file name of Mono's save dialog and presses its Save button.</summary>
        private static bool SaveAs(Form dialog, string file)
        {
            var controls = new List<Control>();
            Action<Control> walk = null;
            walk = c => { controls.Add(c); foreach (Control child in c.Controls) walk(child); };
            walk(dialog);
            // Requiring the exact ComboBox type with DropDown style passes over derived combo
            // boxes elsewhere in the dialog.
            ComboBox name = controls.OfType<ComboBox>().FirstOrDefault(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
            Button save = controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Save");
            // Returning false leaves a dialog without these controls to be cancelled.
            if (name == null || save == null) return false;
            name.Text = file;
            save.PerformClick();
            return true;
        }

        [Fact]
        public void PreferencesShowTheSettingsAndWriteChangesToSettingsXml()
        {
            string written = null;
            object version = null, screenReader = null;
            PropertiesForm.enYesNo mode = PropertiesForm.enYesNo.No;
            Installation.Run(() =>
            {
                using (var form = new PropertiesForm())
                {
                    // The checks run in Shown, while the modal loop is running. Pressing Save ends
                    // ShowDialog with OK.
                    form.Shown += (s, e) =>
                    {
                        // Reading through TypeDescriptor reaches the rows by the display names the
                        // property grid uses, e.g. "Screen Reader Mode".
                        PropertyDescriptorCollection rows = TypeDescriptor.GetProperties(form.Setting);
                        version = rows["Version"].GetValue(form.Setting);
                        screenReader = rows["Screen Reader Mode"].GetValue(form.Setting);
                        Assert.True(rows["Version"].IsReadOnly);
                        rows["Screen Reader Mode"].SetValue(form.Setting, PropertiesForm.enYesNo.Yes);
                        Installation.Find<Button>(form, "buttonSave").PerformClick();
                    };
                    Assert.Equal(DialogResult.OK, form.ShowDialog());
                }
                // Read after the form has closed, so it reflects what Save left in place.
                mode = Utilities.ScreenReaderMode;
                written = File.ReadAllText(Installation.SettingsPath);
            });
            Assert.Equal("1.0.0", version);
            Assert.Equal(PropertiesForm.enYesNo.No, screenReader);
            Assert.Equal(PropertiesForm.enYesNo.Yes, mode);
            Assert.Contains("<ScreenReaderMode>0</ScreenReaderMode>", written);
            Assert.Contains("<UpdateTOC>1</UpdateTOC>", written);
        }

        [Fact]
        public void AboutBoxShowsVersionAndLicenceState()
        {
            string edition = null, key = null;
            bool keyShown = true;
            List<string> modules = null;
            Installation.Run(() =>
            {
                using (var about = new AboutForm())
                {
                    about.Shown += (s, e) =>
                    {
                        edition = Installation.Find<Label>(about, "labelVersion").Text;
                        keyShown = Installation.Find<Label>(about, "lblProductKey").Visible;
                        key = Installation.Find<Label>(about, "labelProductKey").Text;
                        modules = Installation.Find<DataGridView>(about, "grdModulesInfo").Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value).ToList();
                        // Closing from Shown ends ShowDialog itself, leaving nothing for the Idle
                        // hook to answer.
                        about.Close();
                    };
                    about.ShowDialog();
                }
            });
            // Under the test settings the label reads "Not specified", and the product key row
            // stays hidden.
            Assert.Equal("Version: Not specified Edition.", edition);
            Assert.False(keyShown);
            Assert.Contains("GarsaNex.PAW.Common", modules);
        }

        [Fact]
        public void AttributeValuesAreWrittenWithoutControlCharacters()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<NCAW><Checkpoint/></NCAW>");
            XmlNode checkpoint = doc.DocumentElement.FirstChild;
            checkpoint.SetXMLAttributeValue(enMetaTags.Completed, "yes");
            checkpoint.SetXMLAttributeValue(enMetaTags.LastAuthor, "A\u0001B\tC");
            Assert.Equal("yes", checkpoint.Attributes["Completed"].Value);
            // The U+0001 control character is dropped while the tab is kept.
            Assert.Equal("AB\tC", checkpoint.Attributes["LastAuthor"].Value);
        }

        [Fact]
        public void BoxFromPathsHasTheirExtent()
        {
            // Each argument is a comma-separated list, and the extent is its spread: width
            // 40-10=30 from "10,40,25" and height 30-5=25 from "5,30".
            var box = new BoundingBox("10,40,25", "5,30");
            Assert.Equal(30f, box.Width);
            Assert.Equal(25f, box.Height);
        }
    }
}
