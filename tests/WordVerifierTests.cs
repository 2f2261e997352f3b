/*
 * Prepares the checkpoint setup that the Word verification panel loads, then drives single
 * checkpoints on generated documents. CheckpointFile.Layout copies the data folder to a temporary
 * one, keeps only the requested Verifier entries with their BIN prefixed, and records the folder
 * in the registry. WithPanel runs that inside WithConverter, hosts a VerifierParent in a shown
 * form, loads the document's verification data and starts verification before handing the panel to
 * the test. Selected, the two Checkpoint overloads, Nodes and Messages read the panel's tree and
 * the checkpoint forms, and Click presses a button and lets the message loop run. The remaining
 * helpers build document fragments for the tests.
 */
using System;
using InlineShape = Microsoft.Office.Interop.Word.InlineShape;
using ObjectExtension = Microsoft.Office.Interop.Word.ObjectExtension;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.Common.VerifierContainer;
using Microsoft.Win32;
using Xunit;
using static PAW.Tests.WordConverterTests;

namespace PAW.Tests
{
    /// <summary>
    /// Writes Verifiers.xml from data/ with the chosen entries, each BIN prefixed, into a folder that
    /// VerifiersLocation then names (inside Installation.Run, which restores it).
    /// </summary>
    internal static class CheckpointFile
    {
        public static void Layout(string prefix, params string[] bins)
        {
            // The folder name is the prefix without its dots, so "Verifiers." gives
            // checkpoints-Verifiers; the same folder is reused and overwritten on every call.
            string dir = Path.Combine(Path.GetTempPath(), "checkpoints-" + prefix.Trim('.'));
            Directory.CreateDirectory(dir);
            // The temporary folder holds every file from data/, overwriting earlier copies; only
            // Verifiers.xml is then replaced with the trimmed one.
            foreach (string file in Directory.GetFiles(Installation.Data))
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)), true);
            var xml = new XmlDocument();
            xml.Load(Path.Combine(Installation.Data, "Verifiers.xml"));
            // ToList copies the matches first, so removing entries inside the loop does not
            // disturb the iteration.
            foreach (XmlElement verifier in xml.SelectNodes("//Verifier").Cast<XmlElement>().ToList())
            {
                XmlElement bin = verifier["BIN"];
                // When bins are given, an entry is removed if it has a PP attribute or its BIN is
                // not listed; with no bins every entry stays. A kept entry with a non-empty BIN
                // gets the prefix, so ListBoundries becomes Verifiers.ListBoundries.
                if (bins.Length > 0 && (verifier.HasAttribute("PP") || !bins.Contains(bin.InnerText)))
                    verifier.ParentNode.RemoveChild(verifier);
                else if (bin.InnerText != "")
                    bin.InnerText = prefix + bin.InnerText;
            }
            xml.Save(Path.Combine(dir, "Verifiers.xml"));
            // Writing under HKEY_LOCAL_MACHINE needs rights to that hive. The VerifiersLocation
            // value is how the panel is pointed at this folder.
            Registry.LocalMachine.CreateSubKey(RegistryUtility.APPLICATION_REG_KEY).SetValue("VerifiersLocation", dir);
        }
    }

    /// <summary>
    /// The Word checkpoints as the panel runs them: the converter attached to the stand-in opened on a .docx
    /// made here, the panel loading the checkpoints named by Verifiers.xml ("Verifiers." + BIN, the
    /// converter's own classes) and the user stepping through them.
    /// </summary>
    [Collection("Settings.xml")]
    public class WordVerifierTests
    {
        /// <summary>The panel on the given checkpoints of standard, hosted in a shown form, verification data loaded.</summary>
        internal static void WithPanel(string docx, string standard, string[] bins, Action<VerifierParent, XmlDocManager> job, bool screenReader = false)
        {
            WithConverter(docx, c =>
            {
                c.Initialize();
                if (screenReader)
                    Utilities.ScreenReaderMode = PropertiesForm.enYesNo.Yes;
                Globals.SelectedRadioButton = standard;
                Globals.StatusEvent = (progress, max, message) => { };
                // Runs before the panel is created, so the Verifiers.xml the panel loads names
                // only the requested BINs, prefixed to match the converter's Verifiers classes.
                CheckpointFile.Layout("Verifiers.", bins);
                using (var panel = new VerifierParent())
                using (var host = new Form())
                {
                    // What CSCom does when it opens the pane: a listener and the button shown.
                    panel.AddClearVerificationListener((s, e) => { });
                    panel.ShowVerificationRest = true;
                    host.Controls.Add(panel);
                    // The host is shown because Button.PerformClick does nothing on a button that
                    // is not visible.
                    host.Show();
                    // The data is looked up by the document's file name alone. The same object is
                    // passed to the job so a test can query the Completed marks.
                    XmlDocManager data = VerifiersUtility.GetVerificationDataXmlDoc(Path.GetFileName(docx));
                    panel.Initialize(data);
                    // Verification has already started when the job runs, so a checkpoint is
                    // selected at once, as the tests' first Selected checks expect.
                    panel.StartVerification();
                    // The panel and the host are disposed when the job returns, so tests copy what
                    // they need into locals and assert afterwards.
                    job(panel, data);
                }
            });
        }

        internal static string Selected(VerifierParent panel)
        {
            TreeNode node = Installation.Find<TreeView>(panel, "treVerifiers").SelectedNode;
            // The Plugin's Path is split on dots and the second-to-last part is returned, so
            // "X.Verifiers.TOC.Form" gives TOC. A node without a Plugin tag gives its own text,
            // and no selection gives null.
            string[] path = (node?.Tag as Plugin)?.Path.Split('.');
            return path == null ? node?.Text : path[path.Length - 2];
        }

        /// <summary>The checkpoint form of the selected node.</summary>
        internal static VerifierBase Checkpoint(VerifierParent panel)
        {
            // Throws when nothing is selected or the selected node's tag is not a Plugin.
            return (VerifierBase)((Plugin)Installation.Find<TreeView>(panel, "treVerifiers").SelectedNode.Tag).PluginInterface;
        }

        /// <summary>The checkpoint form the panel loaded for a BIN (selected or not).</summary>
        private static VerifierBase Checkpoint(VerifierParent panel, string bin)
        {
            // Searches every node, not just the selected one. The dots on both sides of the BIN
            // keep "Links" from matching "LinksDisplayText", and Single throws unless exactly one
            // checkpoint matches.
            return Nodes(Installation.Find<TreeView>(panel, "treVerifiers").Nodes).Select(n => n.Tag).OfType<Plugin>()
                .Where(p => p.Path.Contains(".Verifiers." + bin + ".")).Select(p => (VerifierBase)p.PluginInterface).Single();
        }

        private static System.Collections.Generic.IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
        {
            // Pre-order: each node comes first, then all of its descendants.
            return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes)));
        }

        /// <summary>The texts of the labels of a checkpoint form (its messages).</summary>
        private static string[] Messages(Control form)
        {
            // Recurses through every nested control, so labels inside panels and group boxes count
            // too, in control order; empty labels are left out.
            return form.Controls.Cast<Control>().SelectMany(c => (c is Label && c.Text != "" ? new[] { c.Text } : new string[0]).Concat(Messages(c))).ToArray();
        }

        private static void Click(VerifierParent panel, string button)
        {
            // PerformClick raises Click at once; DoEvents then runs any messages the handler
            // queued, so the panel has moved on before the next read.
            Installation.Find<Button>(panel, button).PerformClick();
            Application.DoEvents();
        }

        [Fact]
        public void PanelWalksTheApplicableCheckpointsAndRecordsCompletion()
        {
            var walk = new System.Collections.Generic.List<string>();
            string completed = null, cleared = null;
            int linkTasks = 0;
            // The expected walk is ListBoundries, then NavigationLinks after Next Checkpoint, then
            // VitalContent after the Next Task presses, then NavigationLinks again after Previous
            // Checkpoint. Clearing the data returns the panel to ListBoundries.
            WithPanel(MakeDocx(Sample() + Link("Again ", "our site")), "WCAG 2.0", new[] { "ListBoundries", "NavigationLinks", "VitalContent" }, (panel, data) =>
            {
                walk.Add(Selected(panel));
                Click(panel, "btnNextCheckpoint");
                walk.Add(Selected(panel));
                // Capped at ten presses so a checkpoint that never hands over cannot hang the
                // test; the count is asserted to be 2.
                for (; Selected(panel) == "NavigationLinks" && linkTasks < 10; linkTasks++)
                    Click(panel, "btnNextTask");
                walk.Add(Selected(panel));
                Click(panel, "btnPreviousCheckpoint");
                walk.Add(Selected(panel));
                // Read before clearing. The names are the checkpoints' names in the verification
                // data, not their BINs.
                completed = string.Join(",", data.SelectNodes("//Checkpoint[@Completed='yes']/@name").Cast<XmlNode>().Select(n => n.Value));
                Click(panel, "btnClearVerificationData");
                walk.Add(Selected(panel));
                // After clearing, no Checkpoint keeps a Completed attribute at all, so the join is
                // empty.
                cleared = string.Join(",", data.SelectNodes("//Checkpoint[@Completed]/@name").Cast<XmlNode>().Select(n => n.Value));
            });
            Assert.Equal(new[] { "ListBoundries", "NavigationLinks", "VitalContent", "NavigationLinks", "ListBoundries" }, walk);
            Assert.Equal(2, linkTasks);
            Assert.Equal("Lists,Links,Headers and Footers", completed);
            Assert.Equal("", cleared);
            // No dialog is expected during the whole walk.
            Assert.Empty(Installation.Dialogs);
        }

        [Fact]
        public void OCRImageListsThePicturesWithoutAltTextAndStepsThroughThem()
        {
            var listed = new System.Collections.Generic.List<string>();
            var walk = new System.Collections.Generic.List<string>();
            // Only the two pictures with empty alt text are expected in the list; the logo that
            // has alt text is left out.
            WithPanel(MakeDocx(Picture("Company logo") + P("Scanned pages") + Picture("") + Picture("")), "WCAG 2.0", new[] { "OCRImage", "VitalContent" }, (panel, data) =>
            {
                // After one Next Checkpoint, OCRImage is selected with no image chosen (index -1).
                Click(panel, "btnNextCheckpoint");
                ListBox images = Installation.Find<ListBox>(Checkpoint(panel), "ImagesListBox");
                listed.AddRange(images.Items.Cast<object>().Select(i => i.ToString()));
                // Each pass records the state, then presses Next Task, giving -1, then 0, then 1.
                // Previous Task then goes back to 0.
                for (int i = 0; i < 2; i++)
                {
                    walk.Add(Selected(panel) + images.SelectedIndex);
                    Click(panel, "btnNextTask");
                }
                walk.Add(Selected(panel) + images.SelectedIndex);
                Click(panel, "btnPreviousTask");
                walk.Add(Selected(panel) + images.SelectedIndex);
            });
            string none = ResourceManager.GetString("DIALOG_IMAGE") + "{" + ResourceManager.GetString("DIALOG_IMAGE_NO_ALT_TEXT") + "}";
            Assert.Equal(new[] { none, none }, listed);
            Assert.Equal(new[] { "OCRImage-1", "OCRImage0", "OCRImage1", "OCRImage0" }, walk);
        }

        /// <summary>A paragraph anchoring a floating picture in front of the text, placed from the page's top-left corner (points).</summary>
        private static string Floating(string text, string alt, int left, int top)
        {
            // Offsets are in EMU, 12700 per point, so left 80 gives 1,016,000. The 508000 by
            // 508000 EMU extent is a 40-point square. wrapNone with behindDoc 0 places the shape
            // in front of the text, and descr carries the alt text that the checkpoint lists.
            return "<w:p><w:r><w:drawing><wp:anchor behindDoc=\"0\" simplePos=\"0\" relativeHeight=\"1\" locked=\"0\" layoutInCell=\"1\" allowOverlap=\"1\">" +
                "<wp:simplePos x=\"0\" y=\"0\"/><wp:positionH relativeFrom=\"page\"><wp:posOffset>" + left * 12700 + "</wp:posOffset></wp:positionH>" +
                "<wp:positionV relativeFrom=\"page\"><wp:posOffset>" + top * 12700 + "</wp:posOffset></wp:positionV><wp:extent cx=\"508000\" cy=\"508000\"/><wp:wrapNone/>" +
                "<wp:docPr id=\"9\" name=\"Shape\" descr=\"" + alt + "\"/><a:graphic><a:graphicData uri=\"http://schemas.openxmlformats.org/drawingml/2006/picture\"><pic:pic>" +
                "<pic:nvPicPr><pic:cNvPr id=\"9\" name=\"s.png\"/><pic:cNvPicPr/></pic:nvPicPr><pic:blipFill><a:blip r:embed=\"rIdImg\"/></pic:blipFill><pic:spPr/></pic:pic>" +
                "</a:graphicData></a:graphic></wp:anchor></w:drawing></w:r><w:r><w:t>" + text + "</w:t></w:r></w:p>";
        }

        [Fact]
        public void OverlappingListsTheFloatingShapeOverTextButNotTheOneOverBlankSpace()
        {
            var listed = new System.Collections.Generic.List<string>();
            // The first shape at (80,70) points is expected to overlap text and the second at
            // (560,300) to cover none, so only the first is listed, by its alt text.
            string docx = MakeDocx(Floating("Quarterly figures are shown below.", "Stamp over text", 80, 70) + Floating("More text.", "Margin mark", 560, 300) + P("Closing words."));
            WithPanel(docx, "Content Preparation", new[] { "Overlapping" }, (panel, data) =>
            {
                Assert.Equal("Overlapping", Selected(panel));
                listed.AddRange(Installation.Find<ListBox>(Checkpoint(panel), "lstOverlappingObjects").Items.Cast<object>().Select(i => i.ToString()));
            });
            Assert.Equal(new[] { ResourceManager.GetString("MSG_OBJECT") + " - Stamp over text" }, listed);
        }

        [Fact]
        public void NavigationLinksListsLinksWhoseAddressRepeats()
        {
            string[] listed = null, message = null;
            WithPanel(MakeDocx(Link("See ", "our site") + P("Text") + Link("Again ", "the site") + Link("Also ", "here")), "WCAG 2.0", new[] { "NavigationLinks" }, (panel, data) =>
            {
                Assert.Equal("NavigationLinks", Selected(panel));
                listed = Installation.Find<ListBox>(Checkpoint(panel), "lsthyperlinks").Items.Cast<object>().Select(i => i.ToString()).ToArray();
            });
            Assert.Equal(3, listed.Length);
            // A single link, with VitalContent added. The panel is expected to select
            // VitalContent, passing over NavigationLinks.
            WithPanel(MakeDocx(Link("See ", "our site") + P("Text")), "WCAG 2.0", new[] { "NavigationLinks", "VitalContent" }, (panel, data) =>
            {
                Assert.Equal("VitalContent", Selected(panel));
                VerifierBase links = Checkpoint(panel, "NavigationLinks");
                // The list of the checkpoint that was passed over starts empty. LoadData fills it
                // explicitly, and with only one link nothing repeats, so the no-repeat message
                // appears among its labels.
                Assert.Empty(Installation.Find<ListBox>(links, "lsthyperlinks").Items);
                links.LoadData();
                message = Messages(links);
            });
            Assert.Contains(ResourceManager.GetString("MSG_NO_REPEATIVE_LINK"), message);
        }

        [Fact]
        public void ListBoundriesBuildsTheListTreeFromTheListParagraphs()
        {
            string tree = null;
            WithPanel(MakeDocx(P("Items:") + Item("First item", 0) + Item("Nested item", 1) + Item("Second item", 0) + P("After")), "WCAG 2.0", new[] { "ListBoundries" }, (panel, data) =>
            {
                Assert.Equal("ListBoundries", Selected(panel));
                // Declared as null first so the lambda can call itself for child nodes.
                Func<TreeNodeCollection, string> show = null;
                show = nodes => string.Join(",", nodes.Cast<TreeNode>().Select(n => n.ImageIndex + ":" + n.Text.Trim() + (n.Nodes.Count > 0 ? "(" + show(n.Nodes) + ")" : "")));
                tree = show(Installation.Find<TreeView>(Checkpoint(panel), "tvLists").Nodes);
            });
            // List (image 0) and List Item (image 1) nodes nest as the list levels do.
            Assert.Equal("0:List(1:List Item(0:List(1:List Item)),1:List Item)", tree);
        }

        [Fact]
        public void StylesListsTheUsedStylesAndWarnsWithoutHeadingStyles()
        {
            string[] listed = null, message = null;
            string docx = MakeDocx(P("Title", "ListParagraph") + P("Body text"));
            // Styles whose name starts with "heading" are removed, iterating over a ToList copy.
            // Disposing the document saves the change before the panel opens it.
            using (var doc = DocumentFormat.OpenXml.Packaging.WordprocessingDocument.Open(docx, true))
                foreach (var style in doc.MainDocumentPart.StyleDefinitionsPart.Styles.Elements<DocumentFormat.OpenXml.Wordprocessing.Style>().ToList())
                    if (style.StyleName.Val.Value.StartsWith("heading")) style.Remove();
            WithPanel(docx, "WCAG 2.0", new[] { "Styles" }, (panel, data) =>
            {
                Assert.Equal("Styles", Selected(panel));
                listed = Installation.Find<ListBox>(Checkpoint(panel), "lstStyles").Items.Cast<object>().Select(i => i.ToString()).ToArray();
                message = Messages(Checkpoint(panel));
            });
            // These are style display names, not ids: the ListParagraph id is listed as List
            // Paragraph.
            Assert.Equal(new[] { "Hyperlink", "List Paragraph", "Normal" }, listed);
            Assert.Contains(ResourceManager.GetString("MSG_NO_HEADING_STYLES"), message);
        }

        [Fact]
        public void VitalContentListsEachHeaderAndFooterTextOnceAndRecordsTheVitalMark()
        {
            string[] listed = null;
            string mark = null;
            // Two pages with the same header and footer, yet each text is expected to be listed
            // only once.
            WithPanel(MakeDocx(Sample() + "<w:p><w:r><w:br w:type=\"page\"/></w:r></w:p>" + P("Second page")), "WCAG 2.0", new[] { "VitalContent" }, (panel, data) =>
            {
                Assert.Equal("VitalContent", Selected(panel));
                VerifierBase vital = Checkpoint(panel);
                ListBox list = Installation.Find<ListBox>(vital, "VitalContentListBox");
                listed = list.Items.Cast<object>().Select(i => i.ToString()).ToArray();
                // Index 1 is the footer entry.
                list.SelectedIndex = 1;
                Installation.Find<CheckBox>(vital, "chbIsVitalContent").Checked = true;
                Click(panel, "btnNextTask");
                // The item's Rect property is reached by reflection and its IsVitalContent meta
                // attribute is read after Next Task; "True" shows the mark was stored there.
                mark = ObjectExtension.GetMetaAtt(list.Items[1].GetType().GetProperty("Rect").GetValue(list.Items[1]), System.Xml.enMetaTags.IsVitalContent);
            });
            Assert.Equal(new[] { "Report header", "Report footer" }, listed.Select(t => t.Trim()));
            Assert.Equal("True", mark);
        }

        [Fact]
        public void LinkCheckpointsStepThroughEveryHyperlinkSelectingIt()
        {
            var walk = new System.Collections.Generic.List<string>();
            string question = null;
            WithPanel(MakeDocx(Link("See ", "our site") + P("Text") + Link("Also ", "the site")), "WCAG 2.0", new[] { "LinksDisplayText", "LinksAnotherFile" }, (panel, data) =>
            {
                Utilities.ScreenReaderMode = PropertiesForm.enYesNo.Yes;
                // The end positions of the document's hyperlinks, in order. A list entry counts as
                // selected in Word when the selection ends where that link ends.
                var links = GarsaNex.PAW.Converters.Word.WordConverter.WDoc.Hyperlinks.Cast<Microsoft.Office.Interop.Word.Hyperlink>().Select(l => l.Range.End).ToList();
                // Six presses cover both checkpoints. Each one starts at -1 and steps to 0 and
                // then 1, and the next Next Task moves to the following checkpoint.
                for (int i = 0; i < 6; i++)
                {
                    ListBox list = Installation.Find<ListBox>(Checkpoint(panel), "linksListBox");
                    int end = GarsaNex.PAW.Converters.Word.WordConverter.WordApp.Selection.End;
                    walk.Add(Selected(panel) + list.SelectedIndex + (list.SelectedIndex >= 0 && links[list.SelectedIndex] == end ? " selected" : ""));
                    if (Selected(panel) == "LinksAnotherFile") question = Installation.Find<TextBox>(Checkpoint(panel), "lblQuestion").Text;
                    Click(panel, "btnNextTask");
                }
            });
            Assert.Equal(new[] { "LinksDisplayText-1", "LinksDisplayText0 selected", "LinksDisplayText1 selected", "LinksAnotherFile-1", "LinksAnotherFile0 selected", "LinksAnotherFile1 selected" }, walk);
            Assert.Equal("Are you sure it links or embed another file?", question);
        }

        /// <summary>A paragraph with a label and a legacy text form field (status text, maximum length).</summary>
        private static string FormText(string label, string status, int maxLength = 0)
        {
            // The field's name is the label without spaces, so "Name again" gives Nameagain.
            // maxLength is written only when it is above zero, and the field result is five
            // spaces.
            return "<w:p><w:r><w:t xml:space=\"preserve\">" + label + " </w:t></w:r><w:r><w:fldChar w:fldCharType=\"begin\"><w:ffData><w:name w:val=\"" + label.Replace(" ", "") +
                "\"/><w:enabled/><w:statusText w:type=\"text\" w:val=\"" + status + "\"/><w:textInput>" + (maxLength > 0 ? "<w:maxLength w:val=\"" + maxLength + "\"/>" : "") +
                "</w:textInput></w:ffData></w:fldChar></w:r><w:r><w:instrText xml:space=\"preserve\"> FORMTEXT </w:instrText></w:r><w:r><w:fldChar w:fldCharType=\"separate\"/></w:r>" +
                "<w:r><w:t xml:space=\"preserve\">     </w:t></w:r><w:r><w:fldChar w:fldCharType=\"end\"/></w:r></w:p>";
        }

        [Fact]
        public void DuplicateLabelsAndHeadingsListsTheRepeatedOnes()
        {
            string[] headings = null, fields = null;
            // Details appears twice as Heading2 and the status text "Your name" appears twice,
            // while Summary and Email are unique.
            string docx = MakeDocx(P("Summary", "Heading1") + P("Details", "Heading2") + P("Text") + P("Details", "Heading2") +
                FormText("Name", "Your name") + FormText("Email", "Your email") + FormText("Name again", "Your name"));
            WithPanel(docx, "Content Preparation", new[] { "DuplicateLabelsandHeadings" }, (panel, data) =>
            {
                Assert.Equal("DuplicateLabelsandHeadings", Selected(panel));
                headings = Installation.Find<ListBox>(Checkpoint(panel), "headingListBox").Items.Cast<object>().Select(i => i.ToString()).ToArray();
                // The form list holds WordFieldInfo objects; their HelpText is compared with the
                // status texts given to FormText.
                fields = Installation.Find<ListBox>(Checkpoint(panel), "FormsListBox").Items.Cast<object>().Select(i => ((GarsaNex.PAW.Converters.Word.WordFieldInfo)i).HelpText).ToArray();
            });
            Assert.Equal(new[] { "heading 2 (PDF tag: )", "heading 2 (PDF tag: )" }, headings);
            Assert.Equal(new[] { "Your name", "Your name" }, fields);
        }

        [Fact]
        public void FormSizeListsTheFormFieldsWithTheirSize()
        {
            string[] sizes = null;
            // The Name field has a maximum length of 20; the Email field has none, which is
            // reported as 0.
            WithPanel(MakeDocx(FormText("Name", "Your name", 20) + FormText("Email", "Your email")), "Section 508", new[] { "FormSize" }, (panel, data) =>
            {
                Assert.Equal("FormSize", Selected(panel));
                sizes = Installation.Find<ListBox>(Checkpoint(panel), "lstFromControls").Items.Cast<GarsaNex.PAW.Converters.Word.WordFieldInfo>()
                    .Select(f => f.Width + "x" + f.Height + " " + f.Unit + " max " + f.MaxFieldLength).ToArray();
            });
            // Width and height in points as the stand-in lays the fields out (the rest of the label's line, one line high).
            Assert.Equal(new[] { "438x14 Points max 20", "432x14 Points max 0" }, sizes);
        }

        /// <summary>A table cell whose text has the given colour on the given fill (hex RGB).</summary>
        private static string ColouredCell(string text, string colour, string fill)
        {
            // Each cell is 3000 twips wide with clear shading, so the fill gives the background
            // and the run colour gives the text.
            return "<w:tc><w:tcPr><w:tcW w:w=\"3000\" w:type=\"dxa\"/><w:shd w:val=\"clear\" w:color=\"auto\" w:fill=\"" + fill + "\"/></w:tcPr><w:p><w:r><w:rPr><w:color w:val=\"" + colour +
                "\"/></w:rPr><w:t>" + text + "</w:t></w:r></w:p></w:tc>";
        }

        [Fact]
        public void ColorContrastListsTheTableCellsWhoseColoursFailTheContrastRatio()
        {
            string[] listed = null;
            // The cells are light grey on white, black on white, dark grey on navy and yellow on
            // navy.
            string table = "<w:tbl><w:tblPr><w:tblW w:w=\"6000\" w:type=\"dxa\"/></w:tblPr><w:tblGrid><w:gridCol w:w=\"3000\"/><w:gridCol w:w=\"3000\"/></w:tblGrid>" +
                "<w:tr>" + ColouredCell("Faint", "BBBBBB", "FFFFFF") + ColouredCell("Clear", "000000", "FFFFFF") + "</w:tr>" +
                "<w:tr>" + ColouredCell("Dark", "333333", "000080") + ColouredCell("Bright", "FFFF00", "000080") + "</w:tr></w:tbl>";
            WithPanel(MakeDocx(P("Figures") + table + P("End")), "WCAG 2.0", new[] { "ColorContrast" }, (panel, data) =>
            {
                Assert.Equal("ColorContrast", Selected(panel));
                listed = Installation.Find<ListBox>(Checkpoint(panel), "lstStyles").Items.Cast<object>().Select(i => i.ToString()).ToArray();
            });
            // By the WCAG 2.0 contrast formula the two listed pairs come to about 1.9:1 and 1.3:1,
            // while black on white is 21:1 and yellow on navy about 14.9:1.
            Assert.Equal(new[] { "Faint", "Dark" }, listed);
        }

        [Fact]
        public void UseColorListsThePagesThatUseColour()
        {
            string[] listed = null;
            string red = "<w:p><w:r><w:t xml:space=\"preserve\">Status: </w:t></w:r><w:r><w:rPr><w:color w:val=\"FF0000\"/></w:rPr><w:t>late</w:t></w:r></w:p>";
            string pageBreak = "<w:p><w:r><w:br w:type=\"page\"/></w:r></w:p>";
            // Only the middle page holds a coloured run, so page 2 is the only page listed.
            WithPanel(MakeDocx(P("Plain first page") + pageBreak + red + pageBreak + P("Plain last page")), "WCAG 2.0", new[] { "UseColor" }, (panel, data) =>
            {
                Assert.Equal("UseColor", Selected(panel));
                listed = Installation.Find<ListBox>(Checkpoint(panel), "lstPages").Items.Cast<object>().Select(i => i.ToString()).ToArray();
            });
            Assert.Equal(new[] { ResourceManager.GetString("MSG_PAGE") + " 2" }, listed);
        }
    }
}
