using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DocumentFormat.OpenXml.Packaging;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.Common.VerifierContainer;
using GarsaNex.PAW.Converters.PowerPoint;
using Microsoft.Office.Core;
using PowerPointStandIn;
using Xunit;
using PPI = Microsoft.Office.Interop.PowerPoint;

namespace PAW.Tests
{
    /// <summary>
    /// The PowerPoint checkpoints as the panel loads them (Verifiers.xml, PP entries) on a stand-in presentation.
    /// </summary>
    [Collection("Settings.xml")]
    public class PowerPointVerifierTests
    {
        static string TextBox(int id, string text, string font)
            => $"<p:sp><p:nvSpPr><p:cNvPr id=\"{id}\" name=\"TextBox {id}\"/><p:cNvSpPr txBox=\"1\"/><p:nvPr/></p:nvSpPr><p:spPr>{Pptx.Xfrm(36, 300, 200, 40)}</p:spPr>" +
               $"<p:txBody><a:bodyPr/><a:p><a:r><a:rPr lang=\"en-US\"><a:latin typeface=\"{font}\"/></a:rPr><a:t>{text}</a:t></a:r></a:p></p:txBody></p:sp>";

        static string Deck(string name, params string[] slides)
            => Pptx.Make(Path.Combine(PowerPointConverterTests.Dir, name), slides.Select(s => (false, s)).ToArray());

        /// <summary>Appends slide-level XML (transition, timing) to a slide of the written deck.</summary>
        static void AppendToSlide(string path, int slide, string xml)
        {
            using (var doc = PresentationDocument.Open(path, true))
            {
                var part = (SlidePart)doc.PresentationPart.GetPartById("rIdS" + slide);
                string text;
                using (var r = new StreamReader(part.GetStream())) text = r.ReadToEnd();
                using (var s = new MemoryStream(Encoding.UTF8.GetBytes(text.Replace("</p:sld>", xml + "</p:sld>"))))
                    part.FeedData(s);
            }
        }

        /// <summary>Checkpoints whose forms hold WPF panels: they cannot be made under Mono (and stop the panel's load there).</summary>
        static readonly string[] Wpf = { "StyleMapping", "AltText", "AlternativeText", "AltTextOCR", "Tables", "Forms", "FormRequiredElements" };

        /// <summary>Attaches the converter to the deck and builds the panel for the standard; returns its checkpoints.</summary>
        static List<TreeNode> Panel(string deck, string standard, out VerifierParent panel, out PowerPointApp app)
        {
            PowerPointConverterTests.Attach(deck, out app);
            Globals.BusyEvent = busy => { };
            Globals.SelectedRadioButton = standard;
            var xml = new XmlDocument();
            xml.Load(Path.Combine(Installation.Data, "Verifiers.xml"));
            foreach (XmlNode bin in xml.SelectNodes("//Verifier[@PP]/BIN").Cast<XmlNode>().Where(b => Wpf.Contains(b.InnerText)).ToList())
                bin.ParentNode.ParentNode.RemoveChild(bin.ParentNode);
            string folder = Path.Combine(PowerPointConverterTests.Dir, "verifiers");
            Directory.CreateDirectory(folder);
            xml.Save(Path.Combine(folder, "Verifiers.xml"));
            Microsoft.Win32.Registry.LocalMachine.CreateSubKey(RegistryUtility.APPLICATION_REG_KEY).SetValue("VerifiersLocation", folder);
            panel = new VerifierParent();
            return Installation.Find<TreeView>(panel, "treVerifiers").Nodes.Cast<TreeNode>()
                .SelectMany(c => c.Nodes.Cast<TreeNode>()).SelectMany(s => s.Nodes.Cast<TreeNode>()).ToList();
        }

        static T Checkpoint<T>(List<TreeNode> nodes) where T : VerifierBase
            => nodes.Select(n => (n.Tag as Plugin)?.PluginInterface).OfType<T>().Single();

        static PPI.Shape Shape(PowerPointApp app, int slide, string name)
            => app.ActivePresentation.Slides[slide].Shapes[name];

        [Fact]
        public void Panel_StopsAtApplicableCheckpointsOnly_SavesCompletion()
        {
            var visited = new List<string>();
            XmlDocument data = null;
            List<string> names = null, applicable = null;
            Installation.Run(() =>
            {
                string deck = Deck("panel.pptx", Pptx.Title(2, "Sales") + Pptx.Picture(3, "") + TextBox(4, "Note", "Arial"));
                var nodes = Panel(deck, "WCAG 2.0", out var panel, out var app);
                using (panel)
                using (var host = new Form())
                {
                    host.Controls.Add(panel);
                    host.Show();
                    Globals.LastAuthor = "Tester";
                    var doc = VerifiersUtility.GetVerificationDataXmlDoc(Globals.CONVERTER.DocName);
                    panel.Initialize(doc);
                    names = nodes.Where(n => n.Tag is Plugin).Select(n => n.Text).ToList();
                    applicable = nodes.Where(n => n.ImageIndex == 4).Select(n => n.Text).ToList();
                    panel.StartVerification();
                    TreeView tree = Installation.Find<TreeView>(panel, "treVerifiers");
                    for (int i = 0; i < applicable.Count && tree.SelectedNode.Tag is Plugin; i++)
                    {
                        visited.Add(tree.SelectedNode.Text);
                        Installation.Find<Button>(panel, "btnNextCheckpoint").PerformClick();
                    }
                    doc.Save();
                    data = new XmlDocument();
                    data.Load(doc.Filename.Replace('\\', Path.DirectorySeparatorChar));
                }
            });
            Assert.Empty(Installation.Dialogs);
            Assert.Equal(new[] { "Grouped Objects", "Scripts, Plug-ins and Animations", "Fonts", "Duplicate Labels and Headings", "Use of Color",
                "Links", "Image Patterns", "Color Contrast", "Scanned Images" }, names.Select(n => n.Split(new[] { " (" }, StringSplitOptions.None)[0]));
            Assert.Contains("Grouped Objects", applicable);
            Assert.Contains("Scanned Images", applicable);
            Assert.DoesNotContain(applicable, n => n.StartsWith("Fonts") || n.StartsWith("Links"));
            Assert.Equal(applicable, visited);
            var completed = data.SelectNodes("//Checkpoint[@Completed='yes']").Cast<XmlElement>().Select(e => e.OuterXml).ToList();
            Assert.True(completed.Count >= applicable.Count, string.Join("\n", completed));
        }
    }
}
