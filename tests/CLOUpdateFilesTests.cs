/*
 * Runs the CLOUpdateFiles program's non-public static Main through reflection with the argument
 * "false", and checks that it copies updater files into the install folder's CLOUpdater subfolder.
 * The first run, with no install folder present, must throw an IOException, and the folder is
 * taken from the last quoted text in that message. The test then builds the folder under a parent
 * folder it asserts did not exist, runs Main again, and deletes that parent afterwards.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace PAW.Tests
{
    // The program reads the names of all running processes: it runs apart from tests that start programs.
    [Collection("Settings.xml")]
    public class CLOUpdateFilesTests
    {
        static void RunMain(params string[] args)
        {
            var main = Assembly.Load("CLOUpdateFiles").GetType("CLOUpdateFiles.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            // Invoke wraps anything Main throws in a TargetInvocationException. Rethrowing the
            // inner exception lets the test assert the IOException type.
            try { main.Invoke(null, new object[] { args }); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        [Fact]
        public void CopiesUpdaterFilesIntoCLOUpdaterFolder()
        {
            // Without the install folder the program stops at it; its message names the folder the program uses.
            var missing = Assert.ThrowsAny<IOException>(() => RunMain("false"));
            string[] quoted = missing.Message.Split('\'', '"');
            // Splitting on both quote kinds puts quoted text at odd indices, so the second-to-last
            // element is the last quoted part, e.g. "Could not find 'X'." splits into "Could not
            // find ", "X", ".".
            string installDir = quoted[quoted.Length - 2];
            string vendorDir = Path.GetDirectoryName(installDir);
            Assert.True(!Directory.Exists(vendorDir), "test would overwrite an existing " + vendorDir);
            try
            {
                Directory.CreateDirectory(Path.Combine(installDir, "bin"));
                Directory.CreateDirectory(Path.Combine(installDir, "CLOUpdater", "bin"));
                File.WriteAllText(Path.Combine(installDir, "bin", "GarsaNex.PAW.Common.dll"), "common");
                File.WriteAllText(Path.Combine(installDir, "CLOUpdate.exe"), "updater");
                File.WriteAllText(Path.Combine(installDir, "CLOUpdater", "CLOUpdate.exe"), "old");
                File.WriteAllText(Path.Combine(installDir, "readme.txt"), "other");

                RunMain("false");

                Assert.Equal("common", File.ReadAllText(Path.Combine(installDir, "CLOUpdater", "bin", "GarsaNex.PAW.Common.dll")));
                Assert.Equal("updater", File.ReadAllText(Path.Combine(installDir, "CLOUpdater", "CLOUpdate.exe")));
                // Only the updater files are copied: readme.txt in the install folder does not
                // appear in CLOUpdater.
                Assert.False(File.Exists(Path.Combine(installDir, "CLOUpdater", "readme.txt")));
            }
            finally { Directory.Delete(vendorDir, true); }
        }
    }
}
