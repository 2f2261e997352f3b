/*
 * Tests the add-in by loading it into a Word or PowerPoint application object built in the test,
 * inside Installation.Run so that settings, registry values and dialog answering are in place.
 * Host creates a temporary document, resets the converter factory's static fields, connects the
 * add-in, builds a Ribbon from its custom UI and gives it a task-pane factory over a Panel. It
 * then runs the test body, and in a finally block it shuts the add-in down and deletes the files.
 * Each test drives the ribbon by button id and checks pane visibility, labels, invalidation
 * counts, logged errors and recorded dialogs. Every modal form is passed to the test's answer
 * function, which decides which forms are accepted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;
using Extensibility;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.Converters.ConverterManager;
using log4net.Appender;
using PpViewType = Microsoft.Office.Interop.PowerPoint.PpViewType;
using log4net.Repository.Hierarchy;
using OfficeStandIn;
using PAW_Addin;
using Xunit;

namespace PAW.Tests
{
    /// <summary>Drives the add-in as Office would: connection, ribbon from its custom UI, task-pane factory, shutdown.</summary>
    [Collection("Settings.xml")]
    public class AddinTests
    {
        /// <summary>
        /// Exposes the inherited cSCom field as Com, so tests can ask whether the pane is visible
        /// and can call CSCom members through reflection.
        /// </summary>
        private class HostedConnect : Connect
        {
            public CSCom Com => cSCom;
        }

        /// <summary>
        /// Holds everything one Host run shares with its job: the connected add-in, the host
        /// application object, the ribbon built after connection, the Panel that panes go into,
        /// each modal form seen, and a capture of error-level log events.
        /// </summary>
        private class Hosted
        {
            public HostedConnect Addin = new HostedConnect();
            public object App;
            public Ribbon Ribbon;
            public Panel Window = new Panel();
            public List<Form> Dialogs = new List<Form>();
            /// <summary>
            /// Events below Error are dropped, so an empty Errors means nothing at Error level or
            /// above was logged during the run.
            /// </summary>
            public MemoryAppender Log = new MemoryAppender { Threshold = log4net.Core.Level.Error };
            public IEnumerable<string> Errors => Log.GetEvents().Select(e => e.RenderedMessage);
        }

        /// <summary>Word (or PowerPoint) stand-in with a saved document loads the add-in; job runs with its ribbon; shutdown follows.</summary>
        private static void Host(Action<Hosted> job, Func<Form, bool> answer = null, bool powerPoint = false, string document = null)
        {
            // ToString("N") gives 32 hex digits with no hyphens, and the first 8 are kept, so
            // separate runs get separate temp file names.
            string file = document ?? Path.Combine(Path.GetTempPath(), "AddinTest" + Guid.NewGuid().ToString("N").Substring(0, 8) + (powerPoint ? ".pptx" : ".docx"));
            // A supplied document is used as it is. Only a generated name gets content written: a
            // presentation with a title and bullets, or a Word document with two paragraphs.
            if (document != null) { }
            else if (powerPoint)
                Pptx.Make(file, (false, Pptx.Title(2, "Quarterly report") + Pptx.Bullets(3, "Revenue grew")));
            else
                using (WordprocessingDocument doc = WordprocessingDocument.Create(file, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                    doc.AddMainDocumentPart().Document = new W.Document(new W.Body(new W.Paragraph(new W.Run(new W.Text("Text."))), new W.Paragraph(new W.Run(new W.Text("More text.")))));
            Hosted host = new Hosted();
            var root = ((Hierarchy)log4net.LogManager.GetRepository()).Root;
            // The dialog callback adds each modal form to host.Dialogs and accepts it only when
            // the test's answer returns true. Without an answer, every form is cancelled.
            Installation.Run(() =>
            {
                // The appender goes on the root logger, so errors from every logger reach
                // host.Log. It is removed again in the finally block.
                root.AddAppender(host.Log);
                // The factory keeps the first converter it made, and the paths it read first, for the whole process.
                const BindingFlags Static = BindingFlags.NonPublic | BindingFlags.Static;
                // Clearing documentConverter makes the factory build a new converter for this
                // host. The two assembly paths are rebuilt from AppFolder, which Installation.Run
                // has just set to the test's base directory.
                typeof(DocumentConverterFactory).GetField("documentConverter", Static).SetValue(null, null);
                typeof(DocumentConverterFactory).GetField("PowrPointConverterAssembly", Static).SetValue(null, RegistryUtility.GetValue("AppFolder") + "GarsaNex.PAW.Converters.PowerPoint.dll");
                typeof(DocumentConverterFactory).GetField("WordConverterAssembly", Static).SetValue(null, RegistryUtility.GetValue("AppFolder") + "GarsaNex.PAW.Converters.Word.dll");
                // The PowerPoint application opens the file through its Open method, called by
                // reflection. The Word application takes the file in its constructor.
                if (powerPoint)
                    (host.App = new PowerPointStandIn.PowerPointApp()).GetType().GetMethod("Open").Invoke(host.App, new object[] { file });
                else
                    host.App = new WordStandIn.WordApplication(file);
                // The add-in's verification data sits next to the working file as its name plus
                // .dc.xml. It is deleted before connecting so no earlier run leaves a stored
                // standard behind, and it is deleted again after the run.
                string data = RegistryUtility.GetWorkingFilename(file) + ".dc.xml";
                File.Delete(data);
                // OnConnection and both shutdown calls take this array by ref. One empty array is
                // passed and reused for all three calls.
                Array custom = new object[0];
                host.Addin.OnConnection(host.App, ext_ConnectMode.ext_cm_Startup, null, ref custom);
                // The ribbon id matches the host, so GetCustomUI returns the XML for that
                // application's document ribbon.
                host.Ribbon = new Ribbon(host.Addin, host.Addin.GetCustomUI(powerPoint ? "Microsoft.PowerPoint.Presentation" : "Microsoft.Word.Document"));
                // Tests look for pane controls under host.Window, the Panel given to this factory.
                host.Addin.CTPFactoryAvailable(new TaskPaneFactory(host.Window));
                // Shutdown and cleanup run in finally, so a failing assertion still disconnects
                // the add-in and removes the appender and files before Installation.Run restores
                // the settings and registry.
                try { job(host); }
                finally
                {
                    host.Addin.OnBeginShutdown(ref custom);
                    host.Addin.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
                    root.RemoveAppender(host.Log);
                    File.Delete(file);
                    File.Delete(data);
                }
            }, f => { host.Dialogs.Add(f); return answer != null && answer(f); });
        }

        [Fact]
        public void StartUpGivesTheRibbonWithItsCallbacksAndTexts()
        {
            Host(h =>
            {
                Assert.NotNull(h.Addin.Com);
                // Type.GetMethod finds only public methods, so every callback named in the custom
                // UI must be a public method on Connect.
                Assert.All(h.Ribbon.Callbacks, name => Assert.NotNull(typeof(Connect).GetMethod(name)));
                // ClosePAW and the btnGuide buttons are left out of the generic check. The guide
                // labels are checked below with their host suffix.
                foreach (string id in h.Ribbon.ButtonIds.Where(id => id != "ClosePAW" && !id.StartsWith("btnGuide")))
                {
                    Assert.Equal(ResourceManager.GetString("LBL_" + id), h.Ribbon.Label(id));
                    // A label equal to its own resource key would pass the lookup check yet show
                    // the key text, so both the label and the tip must differ from their keys.
                    Assert.NotEqual("LBL_" + id, h.Ribbon.Label(id));
                    Assert.NotEqual("TIP_" + id, h.Ribbon.Tip(id));
                }
                // The host type the converters report picks the host's own guide texts.
                Globals.enOfficeAppType type = DocumentConverterFactory.GetOfficeApplicationType(h.App);
                // UNKNOWN gives no suffix. Any other host type adds one, e.g. Word turns
                // LBL_btnGuide2 into LBL_btnGuide2_Word.
                string suffix = type == Globals.enOfficeAppType.UNKNOWN ? "" : "_" + type;
                Assert.Equal(ResourceManager.GetString("LBL_btnGuide2" + suffix), h.Ribbon.Label("btnGuide2"));
                Assert.Equal(ResourceManager.GetString("TIP_btnGuide1" + suffix), h.Ribbon.Tip("btnGuide1"));
                // Pane closed: the checking groups hide, the start button shows.
                Assert.False(h.Ribbon.Visible("ClosePAW"));
                Assert.True(h.Ribbon.Visible("btnStartPAW"));
            });
        }

        /// <summary>Answers the standard dialog with "WCAG 2.0" (recording the choices it offered); other dialogs are cancelled.</summary>
        private static Func<Form, bool> ChooseWcag(List<string> offered) => f =>
        {
            // Only the standard-selection form is answered here. Returning false leaves every
            // other form to be cancelled.
            if (f.GetType().Name != "StandardForm") return false;
            // Both buttons show in full: left unanswered (cancelled) where one lies outside the dialog's client area.
            if (f.Controls[0].Controls.OfType<FlowLayoutPanel>().Single().Controls.Cast<Control>().Any(b => !f.ClientRectangle.Contains(f.RectangleToClient(b.RectangleToScreen(b.ClientRectangle))))) return false;
            var choices = f.Controls[0].Controls.OfType<RadioButton>().ToList();
            // Each call records the offered choices as a comma-separated list, with * after the
            // preselected one, e.g. "Content Preparation,WCAG 2.0,Section 508*".
            offered.Add(string.Join(",", choices.Select(r => r.Text + (r.Checked ? "*" : ""))));
            choices.Single(r => r.Text == "WCAG 2.0").Checked = true;
            f.DialogResult = DialogResult.OK;
            return true;
        };

        [Fact]
        public void StartingWithoutALicenceOpensNoPane()
        {
            // A presentation the converter accepts: past the licence the pane would open.
            var offered = new List<string>();
            Host(h =>
            {
                // The click stops at the licence check. ChooseWcag cancels that dialog, so the
                // standard dialog never appears and offered stays empty.
                h.Ribbon.Click("btnStartPAW");
                Assert.False(h.Addin.Com.IsPAWVisible());
                Assert.Empty(h.Window.Controls);
                Assert.NotEmpty(Installation.Dialogs);
                Assert.Empty(offered);
                // The start button keeps its start label because the pane never opened.
                Assert.Equal(ResourceManager.GetString("LBL_btnStartPAW"), h.Ribbon.Label("btnStartPAW"));
                Assert.Equal(2, h.Ribbon.Invalidations);
            }, ChooseWcag(offered), powerPoint: true);
        }

        [Fact]
        public void ClosingWithNothingOpenDoesNothing()
        {
            // Once the converters load, the pane-open-then-close path belongs here too (left to the converters' work).
            Host(h =>
            {
                h.Ribbon.Click("ClosePAW");
                bool cancelDefault = false;
                // A print-preview toggle made while the pane is closed must leave Office's default
                // handling uncancelled.
                h.Addin.OnToggelPrintPreview(new RibbonControl("FilePrintPreview"), true, ref cancelDefault);
                Assert.False(cancelDefault);
                Assert.False(h.Addin.Com.IsPAWVisible());
                Assert.Equal(2, h.Ribbon.Invalidations);
                Assert.Empty(h.Errors);
                Assert.Empty(h.Dialogs);
            });
        }

        [Fact]
        public void PastTheLicenceThePaneOpensWithTheChosenStandardAndClosesBackToTheUsersView()
        {
            var offered = new List<string>();
            Host(h =>
            {
                var window = ((PowerPointStandIn.PowerPointApp)h.App).ActiveWindow;
                PpViewType sorter = (PpViewType)7; // the user's slide-sorter view
                window.ViewType = sorter;
                // OpenPane is a non-public instance method. Invoking it directly opens the pane
                // without the licence check that stops btnStartPAW.
                typeof(CSCom).GetMethod("OpenPane", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(h.Addin.Com, null);
                Assert.True(h.Addin.Com.IsPAWVisible());
                // Opening the pane switches the window to normal view. Closing it must bring back
                // the sorter view set above.
                Assert.Equal(PpViewType.ppViewNormal, window.ViewType);
                TreeView tree = Installation.Find<TreeView>(h.Window, "treVerifiers");
                var roots = tree.Nodes.Cast<TreeNode>().Select(n => n.Text).ToList();
                Assert.Contains("Content Preparation", roots);
                // Only the chosen standard's category is shown next to Content Preparation.
                Assert.DoesNotContain("Section 508", roots);
                // While the pane is open, btnStartPAW carries the host's close label.
                Assert.Equal(ResourceManager.GetString("LBL_ClosePAW_PowerPoint"), h.Ribbon.Label("btnStartPAW"));
                Assert.True(h.Ribbon.Visible("ClosePAW"));

                h.Ribbon.Click("ClosePAW");
                Assert.False(h.Addin.Com.IsPAWVisible());
                Assert.Equal(sorter, window.ViewType);
                Assert.Empty(h.Window.Controls.Find("treVerifiers", true));
                var data = new XmlDocument();
                // The choice is persisted in the working file's .dc.xml as the standardName
                // attribute of the root element.
                data.Load(Globals.TempDocName + ".dc.xml");
                Assert.Equal("WCAG 2.0", data.DocumentElement.GetAttribute("standardName"));
            }, ChooseWcag(offered), powerPoint: true);
            // One choice per category of Verifiers.xml; the stored standard (none yet) defaults to Section 508.
            Assert.Equal(new[] { "Content Preparation,WCAG 2.0,Section 508*" }, offered);
        }

        [Theory]
        [InlineData(false, false)]
        [InlineData(false, true)] // a plain page: one text rectangle, no header or footer
        [InlineData(true, false)]
        public void GeneratePdfFromThePaneWritesATaggedPdf(bool powerPoint, bool plain)
        {
            // Every case writes the same fixed file name. The Save dialog handler deletes it
            // before filling it in, and the test deletes it after its checks.
            string pdf = Path.Combine(Path.GetTempPath(), "AddinTest.pdf");
            var offered = new List<string>();
            // The chooser is built once, so every dialog of the run records into the same offered
            // list.
            Func<Form, bool> standard = ChooseWcag(offered);
            // Only the Word case without plain uses the sample document from WordConverterTests.
            // The other cases use the file Host generates.
            Host(h =>
            {
                typeof(CSCom).GetMethod("OpenPane", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(h.Addin.Com, null);
                if (!powerPoint)
                {
                    // What the Tables checkpoint records once the user has verified each table.
                    WordConverterTests.VerifyTables();
                    foreach (Microsoft.Office.Interop.Word.Table table in GarsaNex.PAW.Converters.Word.WordConverter.WDoc.Tables)
                        Microsoft.Office.Interop.Word.ObjectExtension.SetMetaAtt(table, System.Xml.enMetaTags.per_tb_is_verified, "1");
                }
                Installation.Find<Button>(h.Window, "btnGeneratePDF").PerformClick();
                // If the PDF is missing, the failure message lists the recorded dialogs, which
                // shows where generation stopped.
                Assert.True(File.Exists(pdf), string.Join("\n", Installation.Dialogs));
                Assert.StartsWith("%PDF", File.ReadAllText(pdf));
                // /StructTreeRoot in the file shows that the PDF carries a structure tree, i.e.
                // that it is tagged.
                Assert.Contains("/StructTreeRoot", File.ReadAllText(pdf));
                Assert.Contains(Installation.Dialogs, d => d.EndsWith(string.Format(ResourceManager.GetString("MSG_PDF_CREATED"), pdf)));
                File.Delete(pdf);
            }, f =>
            {
                // Returning true counts a form as answered, so progress dialogs are left to close
                // by themselves rather than being cancelled.
                if (standard(f) || f is ProgressDialog) return true;
                if ((f.AcceptButton as Button)?.Text == "Create unverified PDF")
                    f.DialogResult = DialogResult.OK;
                else if (f.Text == "Save As")
                {
                    // Mono's file dialog: file name box and Save button.
                    Func<Control, IEnumerable<Control>> all = null;
                    // all flattens a control tree into the control followed by every descendant.
                    // It is declared as null first so the lambda can call itself.
                    all = c => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(all));
                    File.Delete(pdf);
                    // The file name box is the first combo box whose text already ends in .pdf.
                    all(f).OfType<ComboBox>().First(c => c.Text.EndsWith(".pdf")).Text = pdf;
                    all(f).OfType<Button>().First(b => b.Text.Replace("&", "") == "Save").PerformClick();
                }
                else
                    return false;
                return true;
            }, powerPoint: powerPoint, document: powerPoint || plain ? null : WordConverterTests.MakeDocx(WordConverterTests.Sample()));
        }

        [Fact]
        public void PreferencesAboutAndUpdateCheckRun()
        {
            Host(h =>
            {
                h.Ribbon.Click("btnPAWPreferences2");
                h.Ribbon.Click("btnPAWAbout1");
                // Both clicks open modal forms that Installation.Run cancels, so each call returns
                // and the forms are recorded in order.
                Assert.Equal(new[] { typeof(PropertiesForm), typeof(AboutForm) }, h.Dialogs.Select(f => f.GetType()));
                // No update server answers: the check ends on its error path and closes its progress window.
                h.Ribbon.Click("btnCheckUpdates");
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is GarsaNex.PAW.Common.UpdateManager.DownloadProgressIndicatorForm);
            });
        }

        [Fact]
        public void ShutdownTwiceOverIsHarmless()
        {
            Host(h =>
            {
                Array custom = new object[0];
                // Host's finally block shuts down a third time after these two rounds.
                for (int i = 0; i < 2; i++)
                {
                    h.Addin.OnBeginShutdown(ref custom);
                    h.Addin.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
                }
                Assert.False(h.Addin.Com.IsPAWVisible());
                Assert.Empty(h.Errors);
            });
        }
    }
}
