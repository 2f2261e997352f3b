using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.Common.LicenseManager;
using Xunit;

// The tests share Settings.xml and, under Mono, one WinForms message machinery: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PAW.Tests
{
    /// <summary>
    /// Runs code on an STA thread while cancelling every modal dialog it opens (key dialogs,
    /// message boxes), and lays out a Settings.xml for the run, restoring the old one after.
    /// </summary>
    internal static class Ui
    {
        public static readonly string SettingsPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "GarsaNex", "PAW", "Settings.xml");

        /// <summary>Messages of the message boxes cancelled by the last Run (Mono's MessageBoxForm keeps its text in msgbox_text).</summary>
        public static List<string> Messages = new List<string>();

        public static List<Form> Run(Action action, string settingsXml)
        {
            var shown = new List<Form>();
            Messages = new List<string>();
            byte[] old = File.Exists(SettingsPath) ? File.ReadAllBytes(SettingsPath) : null;
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsPath));
            File.WriteAllText(SettingsPath, settingsXml);
            ResetSettingsCache();
            Exception error = null;
            EventHandler closer = (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (f.Modal && f.Visible && !shown.Contains(f))
                    {
                        shown.Add(f);
                        var text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        if (text != null) Messages.Add((string)text.GetValue(f));
                        // Message boxes are answered OK, other dialogs cancelled; the installer's progress form closes itself.
                        if (f is GarsaNex.PAW.Common.UpdateManager.InstallationProgressBar) continue;
                        f.DialogResult = text != null ? DialogResult.OK : DialogResult.Cancel;
                    }
                }
            };
            var thread = new Thread(() =>
            {
                // A fresh UI thread, as in the programs: not the test runner's context (WinForms installs its own).
                SynchronizationContext.SetSynchronizationContext(null);
                // Mono's WinForms context posts through one static control made on the process's first UI
                // thread; point it at this thread, or posted callbacks (the updater's download events) never run.
                var invokeControl = typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.NonPublic | BindingFlags.Static);
                if (invokeControl != null) { var c = new Control(); c.CreateControl(); invokeControl.SetValue(null, c); }
                // A timer, not Application.Idle: Mono raises no Idle in loops nested in DoEvents.
                var timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += closer;
                timer.Start();
                try { action(); } catch (Exception e) { error = e; }
                finally { timer.Dispose(); }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            bool ended = thread.Join(TimeSpan.FromMinutes(2));
            if (old != null) File.WriteAllBytes(SettingsPath, old); else File.Delete(SettingsPath);
            ResetSettingsCache();
            Assert.True(ended, "the run did not end");
            if (error != null) throw new TargetInvocationException(error);
            return shown;
        }

        /// <summary>XmlSettingDocument keeps the first Settings.xml it loads for the whole process.</summary>
        static void ResetSettingsCache()
        {
            typeof(XmlSettingDocument).GetField("_xmlDocument", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        public static string Settings(string licensing = "", string updates = "")
        {
            return "<PAW><Licensing>" + licensing + "</Licensing><NxOxM/><UpdateHistory>" + updates + "</UpdateHistory></PAW>";
        }
    }

    [Collection("Settings.xml")]
    public class LicenceTests
    {
        [Theory]
        [InlineData("<Key/><ActivationKey/>", true)]                                                 // no key
        [InlineData("<Key>12345</Key><ActivationKey>0000010000</ActivationKey>", true)]              // key of the wrong size
        [InlineData("<Key>ABCDE12345</Key><ActivationKey>12345000ABCDE12345Somebody</ActivationKey>", false)] // made-up activation key
        public void CheckNewLicenseRefusesWithoutValidKey(string licensing, bool asksForKey)
        {
            bool result = true;
            var shown = Ui.Run(() => result = new LicenseManager("PAW", "01000").CheckNewLicense(), Ui.Settings(licensing));

            Assert.False(result);
            Assert.Equal(asksForKey, shown.Exists(f => f is SetLicenseKeyForm));
            Assert.NotEmpty(shown);
        }

        [Fact]
        public void ConcurrentActivationIsRefusedByLicenceServer()
        {
            int port = 18000 + Environment.TickCount % 1000;
            ServiceHost server = LicenseServerStandIn.RefusingLicenseServer.Open(port);
            try
            {
                bool result = true;
                var shown = Ui.Run(() => result = new LicenseManager("PAW", "01000").CheckNewLicense(),
                    Ui.Settings("<Key>ABCDE12345</Key><Server>127.0.0.1</Server><Port>" + port + "</Port>"));

                Assert.False(result);
                Assert.Single(shown);
                Assert.Contains("registrations", Ui.Messages[0]);   // Register answered no
            }
            finally { server.Abort(); }
        }
    }
}
