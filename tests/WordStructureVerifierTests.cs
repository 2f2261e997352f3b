/*
 * Drives Word checkpoints through the verification panel on generated .docx files. The tests check
 * what each checkpoint's form lists and what it does to the Word selection, the colour filter's
 * screen capture, the tag file and the saved style map. Each test builds a document with MakeDocx
 * and the helpers here, opens the panel on one or a few checkpoints with WithPanel, and reads or
 * clicks the checkpoint's controls inside the callback. Values are copied into locals there and
 * asserted after the panel has been disposed. Part finds a named control in the selected
 * checkpoint's form, and Selection reads the text Word has selected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.Common.VerifierContainer;
using GarsaNex.PAW.Converters.Word;
using Xunit;
using static PAW.Tests.WordConverterTests;
using static PAW.Tests.WordVerifierTests;

namespace PAW.Tests
{
    /// <summary>
    /// The Word checkpoints for lists, tables of contents, colour use, header/footer content and style
    /// mapping, loaded by the panel from Verifiers.xml and driven on a stand-in document holding what they check.
    /// </summary>
    [Collection("Settings.xml")]
    public class WordStructureVerifierTests
    {
        private static TreeView Tree(VerifierParent panel) { return Installation.Find<TreeView>(panel, "treVerifiers"); }

        /// <summary>
        /// Looks only inside the form of the currently selected checkpoint, so it must be called
        /// once the panel has selected the checkpoint under test.
        /// </summary>
        private static T Part<T>(VerifierParent panel, string name) where T : Control { return Installation.Find<T>(Checkpoint(panel), name); }

        private static string Selection() { return ((WordStandIn.WSelection)WordConverter.WordApp.Selection).Range.Text; }

        private static IEnumerable<string> Tree(TreeNodeCollection nodes, string indent = "")
        {
            // Walks depth-first, parent before children, adding one space per level: a TOC node
            // with one TOCI child gives "TOC", " TOCI".
            return nodes.Cast<TreeNode>().SelectMany(n => new[] { indent + n.Text }.Concat(Tree(n.Nodes, indent + " ")));
        }

        [Fact]
        public void ListBoundriesSelectsTheListPartOfTheNodeInTheDocument()
        {
            var selected = new List<string>();
            // Bread and Milk are level-0 items and Rye a level-1 item after Bread. The tree is
            // therefore List, then Bread's item, then a nested List, then Rye's item, with Milk as
            // the outer list's second item.
            WithPanel(MakeDocx(P("Shopping") + Item("Bread", 0) + Item("Rye", 1) + Item("Milk", 0) + P("Done.")), "Content Preparation", new[] { "ListBoundries" }, (panel, _) =>
            {
                Assert.Equal("ListBoundries", Selected(panel));
                TreeView lists = Part<TreeView>(panel, "tvLists");
                foreach (TreeNode node in new[] { lists.Nodes[0].Nodes[0].Nodes[0].Nodes[0], lists.Nodes[0].Nodes[1] })
                {
                    lists.SelectedNode = node;
                    selected.Add(Selection().TrimEnd('\r'));
                }
            }, screenReader: true);
            Assert.Equal(new[] { "Rye", "Milk" }, selected);
        }

        /// <summary>A TOC field (its code, e.g. \o for headings, \c "Figure" for a table of figures) whose result is one paragraph per entry, indented in twips.</summary>
        private static string Toc(string code, params string[] entries)
        {
            // The begin, instruction and separate characters go into the first entry's paragraph,
            // and the end character into a paragraph of its own after the last entry. This places
            // every entry inside the field result.
            string field = "<w:r><w:fldChar w:fldCharType=\"begin\"/></w:r><w:r><w:instrText xml:space=\"preserve\"> TOC " + code + " </w:instrText></w:r><w:r><w:fldChar w:fldCharType=\"separate\"/></w:r>";
            // Each entry is "text|indent": "Details|240" becomes a paragraph indented 240 twips
            // (12 points) that holds Details. An entry without "|" makes Split('|')[1] throw.
            return string.Concat(entries.Select((e, i) => "<w:p><w:pPr><w:ind w:left=\"" + e.Split('|')[1] + "\"/></w:pPr>" + (i == 0 ? field : "") +
                "<w:r><w:t>" + e.Split('|')[0] + "</w:t></w:r></w:p>")) + "<w:p><w:r><w:fldChar w:fldCharType=\"end\"/></w:r></w:p>";
        }

        [Fact]
        public void TOCListsTheContentsAndFigureEntriesAndSelectsThem()
        {
            string[] tree = null;
            var selected = new List<string>();
            string docx = MakeDocx(Toc("\\o \"1-3\" \\h", "Annual Report|0", "Details|240", "Summary|0", "Notes|240") + Toc("\\h \\c \"Figure\"", "Figure 1 Sales|0") +
                P("Annual Report", "Heading1") + P("Details", "Heading2") + P("Summary", "Heading1") + P("Notes", "Heading2") + P("Figure 1 Sales"));
            WithPanel(docx, "Content Preparation", new[] { "TOC" }, (panel, _) =>
            {
                Assert.Equal("TOC", Selected(panel));
                TreeView toc = Part<TreeView>(panel, "tvLists");
                tree = Tree(toc.Nodes).ToArray();
                // Only the first entry is trimmed by a character; a later entry with children is selected whole.
                foreach (TreeNode node in new[] { toc.Nodes[0].Nodes[0].Nodes[0].Nodes[0], toc.Nodes[0].Nodes[1], toc.Nodes[1].Nodes[0] })
                {
                    toc.SelectedNode = node;
                    selected.Add(Selection().TrimEnd('\r'));
                }
            }, screenReader: true);
            // Each field becomes a TOC root. An indented entry becomes a nested TOC with its TOCI
            // under the entry before it, so Annual Report holds Details and Summary holds Notes.
            Assert.Equal(new[] { "TOC", " TOCI", "  TOC", "   TOCI", " TOCI", "  TOC", "   TOCI", "TOC", " TOCI" }, tree);
            Assert.Equal("Details", selected[0]);
            // Summary's selection also takes in its nested Notes entry, so only the start of the
            // text is fixed.
            Assert.StartsWith("Summary", selected[1]);
            Assert.Equal("Figure 1 Sales", selected[2]);
        }
    
        private const string PageBreak = "<w:p><w:r><w:br w:type=\"page\"/></w:r></w:p>";

        [Fact]
        public void UseColorFilterShowsTheScreenUnderItGrey()
        {
            System.Drawing.Color preview = System.Drawing.Color.Empty;
            string info = null;
            string docx = MakeDocx(P("Plain words.") + "<w:p><w:r><w:rPr><w:color w:val=\"FF0000\"/></w:rPr><w:t>Overdue items are red.</w:t></w:r></w:p>");
            WithPanel(docx, "WCAG 2.0", new[] { "UseColor" }, (panel, _) =>
            {
                Assert.Equal("UseColor", Selected(panel));
                // A red window under the filter, which captures the screen where it stands.
                using (var red = new Form { BackColor = System.Drawing.Color.Red, FormBorderStyle = FormBorderStyle.None, StartPosition = FormStartPosition.Manual, Bounds = new System.Drawing.Rectangle(0, 0, 500, 500) })
                {
                    red.Show();
                    Application.DoEvents();
                    Part<Button>(panel, "btnShowFilter").PerformClick();
                    // Single throws unless exactly one filter form is open.
                    Form filter = Application.OpenForms.OfType<GarsaNex.PAW.Converters.Word.Verifiers.UseColor.UseColorFilter>().Single();
                    info = Installation.Find<Label>(filter, "lblInfo").Text;
                    // Hidden so the label cannot cover the pixel sampled below.
                    Installation.Find<Label>(filter, "lblInfo").Visible = false;
                    // Pixel (150,150) of the drawn area then lies near screen point (250,250),
                    // well inside the red window's 0–500 square.
                    filter.Location = new System.Drawing.Point(100, 100);
                    Application.DoEvents();
                    using (var shot = new System.Drawing.Bitmap(300, 300))
                    {
                        filter.DrawToBitmap(shot, new System.Drawing.Rectangle(0, 0, 300, 300));
                        preview = shot.GetPixel(150, 150);
                    }
                    filter.Close();
                }
            });
            Assert.Equal(ResourceManager.GetString("MSG_BW_FILTER_INFO"), info);
            // Pure red through the grey matrix: 0.299 * 255.
            Assert.Equal(76, preview.R);
            Assert.Equal(preview.R, preview.G);
            Assert.Equal(preview.R, preview.B);
        }

        [Fact]
        public void VitalContentMarkKeepsTheHeaderOutOfTheArtifactsOfTheTagFile()
        {
            var tag = new XmlDocument();
            WithPanel(MakeDocx(P("First page.") + PageBreak + P("Second page.")), "WCAG 2.0", new[] { "VitalContent" }, (panel, _) =>
            {
                Assert.Equal("VitalContent", Selected(panel));
                ListBox list = Part<ListBox>(panel, "VitalContentListBox");
                // FindIndex gives -1 if no item trims to "Report header", which leaves nothing
                // selected.
                list.SelectedIndex = list.Items.Cast<object>().ToList().FindIndex(i => i.ToString().Trim() == "Report header");
                Part<CheckBox>(panel, "chbIsVitalContent").Checked = true;
                using (var pd = Progress())
                    ((WordConverter)Globals.CONVERTER).TagDocument(pd);
                tag.Load(Globals.TempDocName + ".tag");
            });
            // Two pages give two Header and two Footer elements. The header marked vital carries
            // no PageArtifact attribute, while the unmarked footers keep PageArtifact="yes".
            Assert.Equal(2, tag.SelectNodes("/PAW/Data/Header").Count);
            Assert.Empty(tag.SelectNodes("/PAW/Data/Header[@PageArtifact]").Cast<XmlNode>());
            Assert.Equal(2, tag.SelectNodes("/PAW/Data/Footer[@PageArtifact='yes']").Count);
        }
    
        /// <summary>
        /// StyleMapping's form is WPF (not run here): what it does with a choice, handing the style's tag and
        /// bookmark flag to the mapper, saves the style map, and the converter then tags that style's
        /// paragraphs with the chosen tag and a bookmark.
        /// </summary>
        [Fact]
        public void StyleMappingChoiceIsSavedAndUsedByTheTagging()
        {
            string original = GarsaNex.PAW.Common.Properties.Settings.Default.StyleMap;
            string docx = MakeDocx(P("Intro text.") + P("Key point", "Callout") + P("More text."));
            // The Callout style is added to the package so the paragraph's style reference
            // resolves. Disposing the document saves the change before tagging reads it.
            using (var doc = DocumentFormat.OpenXml.Packaging.WordprocessingDocument.Open(docx, true))
                doc.MainDocumentPart.StyleDefinitionsPart.Styles.AppendChild(new DocumentFormat.OpenXml.Wordprocessing.Style(
                    "<w:style xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\" w:type=\"paragraph\" w:styleId=\"Callout\"><w:name w:val=\"Callout\"/><w:basedOn w:val=\"Normal\"/></w:style>"));
            try
            {
                Styles2PDFMapper.SetTagForStyle("Callout", "H2", true);
                var saved = new XmlDocument();
                saved.LoadXml(GarsaNex.PAW.Common.Properties.Settings.Default.StyleMap);
                XmlElement map = (XmlElement)saved.SelectSingleNode("//map[@style='Callout']");
                Assert.Equal("H2", map.GetAttribute("pdftag"));
                Assert.Equal("yes", map.GetAttribute("bookmark"));
                // The null-conditional chain turns a missing H2 element or bookmark attribute into
                // null, which fails the equality instead of throwing.
                XmlNode node = Tag(docx).SelectSingleNode("/PAW/Structure/Document/H2");
                Assert.Equal("Key point", node?.Attributes["bookmark"]?.Value);
            }
            finally
            {
                // Restoring, saving and then reloading, in that order, leaves the mapper without
                // the Callout mapping for later tests.
                GarsaNex.PAW.Common.Properties.Settings.Default.StyleMap = original;
                GarsaNex.PAW.Common.Properties.Settings.Default.Save();
                Styles2PDFMapper.Reload();
            }
        }
    }
}
