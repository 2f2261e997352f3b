using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.Common.VerifierContainer;
using GarsaNex.PAW.Converters.PowerPoint;
using PowerPointStandIn;
using Xunit;
using Xunit.Abstractions;

namespace PAW.Tests
{
    [Collection("Settings.xml")]
    public class PowerPointVerifierTests
    {
        readonly ITestOutputHelper output;
        public PowerPointVerifierTests(ITestOutputHelper o) { output = o; }

        [Fact]
        public void Explore()
        {
            var lines = new List<string>();
            try { typeof(PowerPointConverter).Assembly.GetTypes(); }
            catch (System.Reflection.ReflectionTypeLoadException e) { foreach (var x in e.LoaderExceptions.Take(5)) output.WriteLine(x.Message); output.WriteLine(string.Join(",", e.Types.Where(t => t == null).Count())); }
            Installation.Run(() =>
            {
                PowerPointConverterTests.Attach(PowerPointConverterTests.Deck("panel.pptx"), out var app);
                Globals.SelectedRadioButton = "WCAG 2.0";
                foreach (var t in ((Type[])typeof(VerifierParent).GetMethod("LoadableTypes", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, new object[] { typeof(PowerPointConverter).Assembly })).Where(t => t.GetCustomAttributes(typeof(PluginAttribute), true).Length > 0))
                    try { new Plugin(t); lines.Add("ok " + t.Name); } catch (Exception e) { lines.Add("FAIL " + t.Name + " " + (e.InnerException ?? e).Message); }
                using (var panel = new VerifierParent())
                {
                    TreeView tree = Installation.Find<TreeView>(panel, "treVerifiers");
                    foreach (TreeNode c in tree.Nodes) foreach (TreeNode s in c.Nodes) foreach (TreeNode v in s.Nodes)
                        lines.Add(v.Text + " => " + ((v.Tag as Plugin)?.PluginInterface?.GetType().FullName ?? "none"));
                }
            });
            foreach (var l in lines) output.WriteLine(l);
            foreach (var l in Installation.Dialogs) output.WriteLine("D: " + l);
        }
    }
}
