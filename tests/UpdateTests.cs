/*
 * Checks the update path end to end against a local HTTP server. A remote update list is written
 * into a temporary folder that the server publishes, and the common settings' update URL is
 * pointed at that server. The add-in's update manager or the separate updater program then runs
 * under Ui.Run, with local settings that record build 100. xUnit makes a new instance for each
 * test, so the folder and URL are fresh every time. Dispose closes the server, restores the URL
 * and deletes the folder. The Settings.xml collection keeps these tests from running in parallel
 * with the other classes in that collection.
 */
using System;
using System.CodeDom.Compiler;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Xml;
using GarsaNex.PAW.Common;
using Microsoft.CSharp;
using Xunit;
using CommonSettings = GarsaNex.PAW.Common.Properties.Settings;

namespace PAW.Tests
{
    [Collection("Settings.xml")]
    public class UpdateTests : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), "updates-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// With a tick count of 123456 the port is 19456; the remainder keeps it within 19000–19999
        /// while the tick count is positive.
        /// </summary>
        readonly string url = "http://127.0.0.1:" + (19000 + Environment.TickCount % 1000) + "/download/PAW/";
        /// <summary>
        /// Captured on construction so Dispose can restore the shared setting that the constructor
        /// redirects.
        /// </summary>
        readonly string oldUrl = CommonSettings.Default.UpdateURL;
        HttpListener server;

        public UpdateTests()
        {
            Directory.CreateDirectory(folder);
            CommonSettings.Default.UpdateURL = url;   // the application setting the code falls back to
        }

        public void Dispose()
        {
            if (server != null) server.Close();
            CommonSettings.Default.UpdateURL = oldUrl;
            Directory.Delete(folder, true);
        }

        /// <summary>The remote list's name is the code's own: "&lt;product&gt; Office" (as in the event source) + "Settings.xml".</summary>
        static string RemoteListName()
        {
            string source = ((EventLogInstaller)new CLOfficeEvLogInstaller().Installers[0]).Source;
            // The text before " Accessibility" is kept, its spaces are removed and Settings.xml is
            // appended: "Foo Office Accessibility" gives "FooOfficeSettings.xml". If the source
            // has no " Accessibility", IndexOf returns -1 and Substring throws.
            return source.Substring(0, source.IndexOf(" Accessibility")).Replace(" ", "") + "Settings.xml";
        }

        static string Update(int build)
        {
            // Update(101) gives Version 7.101 and BuildNumber 101, with the installer file names
            // under File and File64.
            return "<Update><Version>7." + build + "</Version><BuildNumber>" + build + "</BuildNumber><Date/><Description/>" +
                   "<File>PAWSetup.exe</File><File64>PAWSetup64.exe</File64></Update>";
        }

        void Serve(int availableBuild)
        {
            File.WriteAllText(Path.Combine(folder, RemoteListName()), "<PAW><UpdateHistory>" + Update(availableBuild) + "</UpdateHistory></PAW>");
            server = UpdateServerStandIn.UpdateServer.Start(url, folder);
        }

        /// <summary>
        /// The local settings hold build 100. A server build of 101 is reported as available and
        /// 100 is not; either way the version returned is the server's.
        /// </summary>
        [Theory]
        [InlineData(101, true)]
        [InlineData(100, false)]
        public void AddinCheckFindsNewerBuildOnServer(int availableBuild, bool expected)
        {
            Serve(availableBuild);
            File.WriteAllText(Path.Combine(folder, "PAWSetup64.exe"), "installer");
            // isError starts true, so the assertion below proves that the manager cleared it; the
            // messages shown are joined into the failure text.
            bool isError = true, available = false;
            string version = null;

            Ui.Run(() =>
            {
                var manager = new GarsaNex.PAW.Common.CLOUpdateManager("PAW", "01000", true, ref isError);
                manager.ConnectServer(ref isError);
                available = manager.UpdatesAvailable();
                version = manager.GetAvailableVersion();
            }, Ui.Settings(updates: Update(100)));

            Assert.False(isError, string.Join(" | ", Ui.Messages));
            Assert.Equal(expected, available);
            Assert.Equal("7." + availableBuild, version);
        }

        [Fact]
        public void AddinCheckWithServerDownSetsError()
        {
            // There is no Serve call, so nothing listens at the URL. isError starts false, so only
            // the failed connection can set it, and exactly one message must be shown.
            bool isError = false;
            Ui.Run(() =>
            {
                var manager = new GarsaNex.PAW.Common.CLOUpdateManager("PAW", "01000", true, ref isError);
                manager.ConnectServer(ref isError);
            }, Ui.Settings(updates: Update(100)));

            Assert.True(isError);
            Assert.Equal(new[] { ResourceManager.GetString("FailConnectServer") }, Ui.Messages);
        }

        [Fact]
        public void UpdaterDownloadsRunsInstallerAndRecordsUpdate()
        {
            string mark = Path.Combine(folder, "installed.txt");
            // A small program compiled under the File64 name writes the mark file when it runs,
            // which is how the test knows the updater launched it.
            var options = new CompilerParameters { GenerateExecutable = true, OutputAssembly = Path.Combine(folder, "PAWSetup64.exe") };
            var compiled = new CSharpCodeProvider().CompileAssemblyFromSource(options,
                "class Setup { static void Main() { System.IO.File.WriteAllText(@\"" + mark + "\", \"installed\"); } }");
            Assert.False(compiled.Errors.HasErrors, "installer not compiled");
            using (var installer = new FileStream(options.OutputAssembly, FileMode.Append))
                installer.Write(new byte[1 << 20], 0, 1 << 20);   // an installer's size: the download reports progress
            Serve(101);
            string settingsAfter = null;

            Ui.Run(() =>
            {
                // The updater's entry point is non-public, so it is found by reflection on the
                // CLOUpdate assembly and invoked with the single argument "false".
                var main = Assembly.Load("CLOUpdate").GetType("CLOUpdateManager.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
                main.Invoke(null, new object[] { new[] { "false" } });
                settingsAfter = File.ReadAllText(Ui.SettingsPath);
            }, Ui.Settings(updates: Update(100)));

            File.Delete(Path.Combine(Path.GetTempPath(), "PAWSetup64.exe"));   // the download, renamed after File64
            Assert.Equal(new[] { string.Format(ResourceManager.GetString("SuccessfullyUpdated"), "7.101") }, Ui.Messages);
            Assert.True(File.Exists(mark), "installer did not run");
            var doc = new XmlDocument();
            doc.LoadXml(settingsAfter);
            var builds = doc.SelectNodes("/PAW/UpdateHistory/Update/BuildNumber");
            // The local build 100 entry stays and the 101 entry is appended after it, so there are
            // two BuildNumber nodes with 101 second.
            Assert.Equal(2, builds.Count);
            Assert.Equal("101", builds[1].InnerText);
        }
    }
}
