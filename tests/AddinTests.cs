using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Extensibility;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.Converters.ConverterManager;
using log4net.Appender;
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
        private class HostedConnect : Connect
        {
            public CSCom Com => cSCom;
        }

        private class Hosted
        {
            public HostedConnect Addin = new HostedConnect();
            public object App;
            public Ribbon Ribbon;
            public Panel Window = new Panel();
            public List<Form> Dialogs = new List<Form>();
            public MemoryAppender Log = new MemoryAppender { Threshold = log4net.Core.Level.Error };
            public IEnumerable<string> Errors => Log.GetEvents().Select(e => e.RenderedMessage);
        }

        /// <summary>Word (stand-in) with a saved document loads the add-in; job runs with its ribbon; shutdown follows.</summary>
        private static void Host(Action<Hosted> job, Func<Form, bool> answer = null)
        {
            string docx = Path.Combine(Path.GetTempPath(), "AddinTest.docx");
            using (WordprocessingDocument doc = WordprocessingDocument.Create(docx, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                doc.AddMainDocumentPart().Document = new Document(new Body(new Paragraph(new Run(new Text("Text.")))));
            Hosted host = new Hosted();
            var root = ((Hierarchy)log4net.LogManager.GetRepository()).Root;
            Installation.Run(() =>
            {
                root.AddAppender(host.Log);
                host.App = new WordStandIn.WordApplication(docx);
                Array custom = new object[0];
                host.Addin.OnConnection(host.App, ext_ConnectMode.ext_cm_Startup, null, ref custom);
                host.Ribbon = new Ribbon(host.Addin, host.Addin.GetCustomUI("Microsoft.Word.Document"));
                host.Addin.CTPFactoryAvailable(new TaskPaneFactory(host.Window));
                try { job(host); }
                finally
                {
                    host.Addin.OnBeginShutdown(ref custom);
                    host.Addin.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
                    root.RemoveAppender(host.Log);
                    File.Delete(docx);
                }
            }, f => { host.Dialogs.Add(f); return answer != null && answer(f); });
        }

        [Fact]
        public void StartUpGivesTheRibbonWithItsCallbacksAndTexts()
        {
            Host(h =>
            {
                Assert.NotNull(h.Addin.Com);
                Assert.All(h.Ribbon.Callbacks, name => Assert.NotNull(typeof(Connect).GetMethod(name)));
                foreach (string id in h.Ribbon.ButtonIds.Where(id => id != "ClosePAW" && !id.StartsWith("btnGuide")))
                {
                    Assert.Equal(ResourceManager.GetString("LBL_" + id), h.Ribbon.Label(id));
                    Assert.NotEqual("LBL_" + id, h.Ribbon.Label(id));
                    Assert.NotEqual("TIP_" + id, h.Ribbon.Tip(id));
                }
                // The host type the converters report picks the host's own guide texts.
                Globals.enOfficeAppType type = DocumentConverterFactory.GetOfficeApplicationType(h.App);
                string suffix = type == Globals.enOfficeAppType.UNKNOWN ? "" : "_" + type;
                Assert.Equal(ResourceManager.GetString("LBL_btnGuide2" + suffix), h.Ribbon.Label("btnGuide2"));
                Assert.Equal(ResourceManager.GetString("TIP_btnGuide1" + suffix), h.Ribbon.Tip("btnGuide1"));
                // Pane closed: the checking groups hide, the start button shows.
                Assert.False(h.Ribbon.Visible("ClosePAW"));
                Assert.True(h.Ribbon.Visible("btnStartPAW"));
            });
        }

        [Fact]
        public void StartingWithoutALicenceOpensNoPane()
        {
            Host(h =>
            {
                h.Ribbon.Click("btnStartPAW");
                Assert.False(h.Addin.Com.IsPAWVisible());
                Assert.Empty(h.Window.Controls);
                Assert.Equal(ResourceManager.GetString("LBL_btnStartPAW"), h.Ribbon.Label("btnStartPAW"));
                Assert.Equal(2, h.Ribbon.Invalidations);
                Assert.Empty(h.Errors);
            });
        }

        [Fact]
        public void ClosingWithNothingOpenDoesNothing()
        {
            // Once the converters load, the pane-open-then-close path belongs here too (left to the converters' work).
            Host(h =>
            {
                h.Ribbon.Click("ClosePAW");
                bool cancelDefault = false;
                h.Addin.OnToggelPrintPreview(new RibbonControl("FilePrintPreview"), true, ref cancelDefault);
                Assert.False(cancelDefault);
                Assert.False(h.Addin.Com.IsPAWVisible());
                Assert.Equal(2, h.Ribbon.Invalidations);
                Assert.Empty(h.Errors);
                Assert.Empty(h.Dialogs);
            });
        }

        [Fact]
        public void PreferencesAboutAndUpdateCheckRun()
        {
            Host(h =>
            {
                h.Ribbon.Click("btnPAWPreferences2");
                h.Ribbon.Click("btnPAWAbout1");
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
