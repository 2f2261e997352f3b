/*
 * Runs the panel's PowerPoint checkpoints against small decks written to disk and checks what each
 * one lists or stores. A test builds slides from shape XML snippets (Pptx helpers and TextBox)
 * and, where needed, patches the written file with the Open XML SDK: AppendToSlide adds timing or
 * transition XML, and Theme adds a colour scheme. Panel attaches the converter, writes a copy of
 * Verifiers.xml without the WPF checkpoints, points the registry at it and builds the panel;
 * Checkpoint then picks one form by type for LoadData and list reads. Checkpoints that cannot be
 * built here are tested by setting values on PPUtility objects and reading the tag file.
 */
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
        /// <summary>
        /// Builds one text box shape with id and name "TextBox {id}", a fixed frame from
        /// Pptx.Xfrm(36, 300, 200, 40) and one run in the given Latin typeface. A solid sRGB run
        /// fill is written only when rgb is given; otherwise the run colour is inherited. Tests
        /// move or restyle a box by string-replacing this exact frame or markup, so changing it
        /// breaks those replacements.
        /// </summary>
        static string TextBox(int id, string text, string font, string rgb = null)
            => $"<p:sp><p:nvSpPr><p:cNvPr id=\"{id}\" name=\"TextBox {id}\"/><p:cNvSpPr txBox=\"1\"/><p:nvPr/></p:nvSpPr><p:spPr>{Pptx.Xfrm(36, 300, 200, 40)}</p:spPr>" +
               $"<p:txBody><a:bodyPr/><a:p><a:r><a:rPr lang=\"en-US\">{(rgb == null ? "" : $"<a:solidFill><a:srgbClr val=\"{rgb}\"/></a:solidFill>")}" +
               $"<a:latin typeface=\"{font}\"/></a:rPr><a:t>{text}</a:t></a:r></a:p></p:txBody></p:sp>";

        /// <summary>
        /// Writes each slide string as one slide of a deck in the shared test folder, pairing every
        /// slide with false for Pptx.Make, and returns the written path.
        /// </summary>
        static string Deck(string name, params string[] slides)
            => Pptx.Make(Path.Combine(PowerPointConverterTests.Dir, name), slides.Select(s => (false, s)).ToArray());

        /// <summary>Appends slide-level XML (transition, timing) to a slide of the written deck.</summary>
        static void AppendToSlide(string path, int slide, string xml)
        {
            // The package is opened for writing, and the part fed below is written back to the
            // file when the using block disposes it.
            using (var doc = PresentationDocument.Open(path, true))
            {
                // Expects Pptx.Make to have given slide relationships the ids "rIdS" plus the
                // 1-based slide number, e.g. slide 2 is "rIdS2"; any other id makes GetPartById
                // throw.
                var part = (SlidePart)doc.PresentationPart.GetPartById("rIdS" + slide);
                string text;
                // The slide XML is read as plain text so the snippet can be spliced in by string
                // replacement rather than through the typed DOM.
                using (var r = new StreamReader(part.GetStream())) text = r.ReadToEnd();
                // Inserting before the closing p:sld tag puts the snippet after all existing slide
                // children, which is where timing and transition elements are expected to sit.
                // FeedData then replaces the part's whole content with the edited text.
                using (var s = new MemoryStream(Encoding.UTF8.GetBytes(text.Replace("</p:sld>", xml + "</p:sld>"))))
                    part.FeedData(s);
            }
        }

        /// <summary>Checkpoints whose forms hold WPF panels: they cannot be made under Mono (and stop the panel's load there).</summary>
        static readonly string[] Wpf = { "StyleMapping", "AltText", "AlternativeText", "AltTextOCR", "Tables", "Forms", "FormRequiredElements" };

        /// <summary>Gives the deck a theme with the usual colour scheme (dark 1 black, light 1 white).</summary>
        internal static void Theme(string path)
        {
            // The scheme colours are given as name=hex pairs, in the order the clrScheme element
            // expects its children.
            const string colors = "dk1=000000 lt1=FFFFFF dk2=44546A lt2=E7E6E6 accent1=4472C4 accent2=ED7D31 accent3=A5A5A5 accent4=FFC000 accent5=5B9BD5 accent6=70AD47 hlink=0563C1 folHlink=954F72";
            // Each pair becomes an element such as "<a:dk1><a:srgbClr val=\"000000\"/></a:dk1>".
            // The lt1 entry is then rewritten as the system window colour with a last colour of
            // white, so scheme colour lookups must resolve a sysClr as well as an srgbClr.
            string scheme = string.Concat(colors.Split(' ').Select(c => c.Split('=')).Select(c => $"<a:{c[0]}><a:srgbClr val=\"{c[1]}\"/></a:{c[0]}>"))
                .Replace("<a:lt1><a:srgbClr val=\"FFFFFF\"/>", "<a:lt1><a:sysClr val=\"window\" lastClr=\"FFFFFF\"/>");
            // The major and minor font schemes both use Calibri for Latin text, with empty East
            // Asian and complex-script typefaces.
            string font = "<a:latin typeface=\"Calibri\"/><a:ea typeface=\"\"/><a:cs typeface=\"\"/>";
            // Both snippets fill with phClr, and each is repeated three times below to give the
            // fill, line and background style lists their three entries.
            string fill = "<a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill>";
            string line = "<a:ln><a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill></a:ln>";
            string xml = "<a:theme xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" name=\"Office\"><a:themeElements>" +
                $"<a:clrScheme name=\"Office\">{scheme}</a:clrScheme><a:fontScheme name=\"Office\"><a:majorFont>{font}</a:majorFont><a:minorFont>{font}</a:minorFont></a:fontScheme>" +
                $"<a:fmtScheme name=\"Office\"><a:fillStyleLst>{fill}{fill}{fill}</a:fillStyleLst><a:lnStyleLst>{line}{line}{line}</a:lnStyleLst>" +
                "<a:effectStyleLst><a:effectStyle><a:effectLst/></a:effectStyle><a:effectStyle><a:effectLst/></a:effectStyle><a:effectStyle><a:effectLst/></a:effectStyle></a:effectStyleLst>" +
                $"<a:bgFillStyleLst>{fill}{fill}{fill}</a:bgFillStyleLst></a:fmtScheme></a:themeElements></a:theme>";
            // The document and the stream holding the theme XML are disposed together at the end
            // of the block, which writes the new part to the file.
            using (var doc = PresentationDocument.Open(path, true))
            using (var s = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
            {
                // The theme part is created under the presentation part with the id "rIdT" and
                // filled from the stream.
                var theme = doc.PresentationPart.AddNewPart<ThemePart>("rIdT");
                theme.FeedData(s);
                // The same part is also related to the first slide master under "rIdT"; First
                // throws if the deck has no slide master.
                doc.PresentationPart.SlideMasterParts.First().AddPart(theme, "rIdT");
            }
        }

        /// <summary>Attaches the converter to the deck and builds the panel for the standard; returns its checkpoints.</summary>
        internal static List<TreeNode> Panel(string deck, string standard, out VerifierParent panel, out PowerPointApp app)
        {
            // Opens the deck through the converter and hands out the application object that the
            // tests use to read slides and shapes.
            PowerPointConverterTests.Attach(deck, out app);
            // Busy notifications are replaced by a no-op handler, so the panel's load does not
            // wait on a busy indicator.
            Globals.BusyEvent = busy => { };
            // The standard is set through the same global the panel reads for the selected radio
            // button; the tests use "WCAG 2.0", and "Section 508" for form sizes.
            Globals.SelectedRadioButton = standard;
            var xml = new XmlDocument();
            // The installed Verifiers.xml is loaded so that a filtered copy can be written and
            // loaded by the panel instead.
            xml.Load(Path.Combine(Installation.Data, "Verifiers.xml"));
            // Selects the BIN of every entry with a PP attribute whose text names a WPF form, and
            // removes that whole entry from its parent. ToList takes all matches before any
            // removal, so the node list is not changed while it is being walked.
            foreach (XmlNode bin in xml.SelectNodes("//Verifier[@PP]/BIN").Cast<XmlNode>().Where(b => Wpf.Contains(b.InnerText)).ToList())
                bin.ParentNode.ParentNode.RemoveChild(bin.ParentNode);
            // The filtered copy goes to a "verifiers" folder inside the test directory, which is
            // created if it is missing.
            string folder = Path.Combine(PowerPointConverterTests.Dir, "verifiers");
            Directory.CreateDirectory(folder);
            xml.Save(Path.Combine(folder, "Verifiers.xml"));
            // The panel finds its checkpoint list through the VerifiersLocation value under the
            // application's local-machine key, so this must be set before the panel is
            // constructed.
            Microsoft.Win32.Registry.LocalMachine.CreateSubKey(RegistryUtility.APPLICATION_REG_KEY).SetValue("VerifiersLocation", folder);
            panel = new VerifierParent();
            // Flattens the "treVerifiers" tree down to its third level: the nodes below each
            // second-level node are the ones returned as checkpoints.
            return Installation.Find<TreeView>(panel, "treVerifiers").Nodes.Cast<TreeNode>()
                .SelectMany(c => c.Nodes.Cast<TreeNode>()).SelectMany(s => s.Nodes.Cast<TreeNode>()).ToList();
        }

        /// <summary>
        /// Nodes whose Tag is not a Plugin give null, which OfType drops; Single throws unless
        /// exactly one checkpoint form of type T is loaded.
        /// </summary>
        internal static T Checkpoint<T>(List<TreeNode> nodes) where T : VerifierBase
            => nodes.Select(n => (n.Tag as Plugin)?.PluginInterface).OfType<T>().Single();

        /// <summary>
        /// Looks a shape up by its 1-based slide index and by shape name, e.g. "Picture 3" on slide
        /// 1.
        /// </summary>
        static PPI.Shape Shape(PowerPointApp app, int slide, string name)
            => app.ActivePresentation.Slides[slide].Shapes[name];

        [Fact]
        public void Panel_StopsAtApplicableCheckpointsOnly_SavesCompletion()
        {
            // Results are collected into outer variables inside Installation.Run and asserted only
            // after it returns.
            var visited = new List<string>();
            XmlDocument data = null;
            List<string> names = null, applicable = null;
            Installation.Run(() =>
            {
                // One slide with a title, a picture with empty alt text and an Arial text box,
                // which makes some checkpoints applicable and leaves others not applicable.
                string deck = Deck("panel.pptx", Pptx.Title(2, "Sales") + Pptx.Picture(3, "") + TextBox(4, "Note", "Arial"));
                var nodes = Panel(deck, "WCAG 2.0", out var panel, out var app);
                using (panel)
                using (var host = new Form())
                {
                    // The panel is hosted in a shown form so its controls exist when verification
                    // starts and buttons are clicked.
                    host.Controls.Add(panel);
                    host.Show();
                    Globals.LastAuthor = "Tester";
                    // The verification data document is fetched for the converter's document name,
                    // given to the panel, and saved below to check completion marks.
                    var doc = VerifiersUtility.GetVerificationDataXmlDoc(Globals.CONVERTER.DocName);
                    panel.Initialize(doc);
                    names = nodes.Where(n => n.Tag is Plugin).Select(n => n.Text).ToList();
                    // The test takes image index 4 on a checkpoint node as the mark of an
                    // applicable checkpoint.
                    applicable = nodes.Where(n => n.ImageIndex == 4).Select(n => n.Text).ToList();
                    panel.StartVerification();
                    TreeView tree = Installation.Find<TreeView>(panel, "treVerifiers");
                    // Clicks Next once per applicable checkpoint and stops early if the selection
                    // leaves a plugin node. Because visited must equal applicable, Next has to
                    // skip every non-applicable checkpoint and keep tree order.
                    for (int i = 0; i < applicable.Count && tree.SelectedNode.Tag is Plugin; i++)
                    {
                        visited.Add(tree.SelectedNode.Text);
                        Installation.Find<Button>(panel, "btnNextCheckpoint").PerformClick();
                    }
                    // The document is saved, then reloaded from its file name with backslashes
                    // turned into the platform separator so the path also works off Windows.
                    doc.Save();
                    data = new XmlDocument();
                    data.Load(doc.Filename.Replace('\\', Path.DirectorySeparatorChar));
                }
            });
            // No message box or other dialog may have been raised during the walk.
            Assert.Empty(Installation.Dialogs);
            // Names are compared only up to " (", so "Fonts (2)" compares as "Fonts"; the nine
            // remaining checkpoints must appear in this tree order.
            Assert.Equal(new[] { "Grouped Objects", "Scripts, Plug-ins and Animations", "Fonts", "Duplicate Labels and Headings", "Use of Color",
                "Links", "Image Patterns", "Color Contrast", "Scanned Images" }, names.Select(n => n.Split(new[] { " (" }, StringSplitOptions.None)[0]));
            Assert.Contains("Grouped Objects", applicable);
            Assert.Contains("Scanned Images", applicable);
            // Fonts and Links must stay non-applicable for this deck, which holds only Arial text
            // and no hyperlinks.
            Assert.DoesNotContain(applicable, n => n.StartsWith("Fonts") || n.StartsWith("Links"));
            Assert.Equal(applicable, visited);
            var completed = data.SelectNodes("//Checkpoint[@Completed='yes']").Cast<XmlElement>().Select(e => e.OuterXml).ToList();
            // At least one completed mark per visited checkpoint is required; more are allowed,
            // and the completed entries are printed when the count falls short.
            Assert.True(completed.Count >= applicable.Count, string.Join("\n", completed));
        }

        /// <summary>Under Mono the clipboard holds no bitmap, so the OCR read (Selection.Copy, clipboard, Tesseract) is not run here.</summary>
        [Fact]
        public void ScannedImages_ListsPicturesWithoutAltText()
        {
            List<string> listed = null;
            Installation.Run(() =>
            {
                // Picture 3 has empty alt text and Picture 4 has some, so only the first should be
                // offered for a text reading.
                string deck = Deck("ocr.pptx", Pptx.Title(2, "Scan") + Pptx.Picture(3, "") + Pptx.Picture(4, "Chart of sales"));
                var nodes = Panel(deck, "WCAG 2.0", out var panel, out var app);
                using (panel)
                {
                    var ocr = Checkpoint<GarsaNex.PAW.Converters.PowerPoint.Verifiers.OCRImage.frmOCRImage>(nodes);
                    Assert.True(ocr.IsApplicable);
                    listed = Installation.Find<ListBox>(ocr, "ImagesListBox").Items.Cast<PPUtility.ShapeInfo>().Select(i => i.shape.Name).ToList();
                }
            });
            // The picture that already carries alt text is left out of the list.
            Assert.Equal(new[] { "Picture 3" }, listed);
        }

        [Fact]
        public void ImagePatterns_ListsPicturesAndFigures()
        {
            List<string> listed = null;
            Installation.Run(() =>
            {
                // The app is discarded with out _ because only the checkpoint's list is read.
                var nodes = Panel(Deck("patterns.pptx", Pptx.Title(2, "Charts") + Pptx.Picture(3, "Sales") + TextBox(4, "Plain", "Arial")), "WCAG 2.0", out var panel, out _);
                using (panel)
                {
                    var patterns = Checkpoint<GarsaNex.PAW.Converters.PowerPoint.Verifiers.ImagePatterns.frmImageColor>(nodes);
                    patterns.LoadData();
                    listed = Installation.Find<ListBox>(patterns, "ImagesListBox").Items.Cast<PPUtility.ITaggableObject>().Select(i => ((PPUtility.ShapeInfo)i).shape.Name).ToList();
                }
            });
            // Only the picture is listed even though it has alt text; the text box is not a
            // picture or figure.
            Assert.Equal(new[] { "Picture 3" }, listed);
        }

        [Fact]
        public void Grouping_GroupsAndUngroupsTheSelectedShapes()
        {
            List<string> before = null, grouped = null, ungrouped = null;
            Installation.Run(() =>
            {
                // The slide holds a title, a picture and a text box, so the object list should
                // offer the last two.
                var nodes = Panel(Deck("group.pptx", Pptx.Title(2, "Parts") + Pptx.Picture(3, "Logo") + TextBox(4, "Caption", "Arial")), "WCAG 2.0", out var panel, out var app);
                using (panel)
                {
                    var grouping = Checkpoint<GarsaNex.PAW.Converters.PowerPoint.Verifiers.Grouping.frmPPGrouping>(nodes);
                    // The panel shows the checkpoint's form; its slide tree fills the object list when a slide is selected.
                    grouping.Show();
                    grouping.LoadData();
                    ListBox list = Installation.Find<ListBox>(grouping, "lstImages");
                    Func<List<string>> names = () => list.Items.Cast<PPUtility.ShapeInfo>().Select(i => i.shape.Name).ToList();
                    before = names();
                    // Both listed objects are selected before Group is clicked, so they become one
                    // group.
                    list.SelectedIndices.Add(0);
                    list.SelectedIndices.Add(1);
                    Installation.Find<Button>(grouping, "btnGroup").PerformClick();
                    grouped = names();
                    // After grouping, the group is the second shape on slide 1, after the title,
                    // and holds the two selected shapes.
                    var group = app.ActivePresentation.Slides[1].Shapes[2];
                    Assert.Equal(MsoShapeType.msoGroup, group.Type);
                    Assert.Equal(2, group.GroupItems.Count);
                    // With the single group entry selected, Ungroup should restore the original
                    // two list entries.
                    list.ClearSelected();
                    list.SelectedIndex = 0;
                    Installation.Find<Button>(grouping, "btnUnGroup").PerformClick();
                    ungrouped = names();
                }
            });
            Assert.Equal(new[] { "Picture 3", "TextBox 4" }, before);
            Assert.Single(grouped);
            Assert.Equal(before, ungrouped);
            Assert.Empty(Installation.Dialogs);
        }

        [Fact]
        public void Fonts_ReportsFontsOutsideTheRecommendedList()
        {
            List<string> listed = null;
            Installation.Run(() =>
            {
                // Comic Sans MS and Arial are used side by side; only the first is expected
                // outside the recommended list.
                var nodes = Panel(Deck("fonts.pptx", Pptx.Title(2, "Fonts") + TextBox(3, "Fancy", "Comic Sans MS") + TextBox(4, "Plain", "Arial")), "WCAG 2.0", out var panel, out _);
                using (panel)
                {
                    var fonts = Checkpoint<GarsaNex.PAW.Converters.PowerPoint.Verifiers.FontsUsed.frmFontsUsed>(nodes);
                    fonts.LoadData();
                    listed = Installation.Find<ListBox>(fonts, "lstFonts").Items.Cast<string>().ToList();
                }
            });
            Assert.Equal(new[] { "Comic Sans MS" }, listed);
        }

        [Fact]
        public void Empty_ReportsMediaTransitionsAndAnimations()
        {
            var messages = new List<string>();
            Installation.Run(() =>
            {
                // A picture element carrying a linked video file, referring to the relationship
                // ids "rIdH" and "rIdImg" and placed at a small fixed frame.
                string movie = "<p:pic><p:nvPicPr><p:cNvPr id=\"5\" name=\"Movie 5\"/><p:cNvPicPr/><p:nvPr><a:videoFile r:link=\"rIdH\"/></p:nvPr></p:nvPicPr>" +
                               $"<p:blipFill><a:blip r:embed=\"rIdImg\"/></p:blipFill><p:spPr>{Pptx.Xfrm(10, 10, 50, 50)}</p:spPr></p:pic>";
                // The plain deck has a single title slide with no media, timing or transition.
                string plain = Deck("empty-plain.pptx", Pptx.Title(2, "Still"));
                // The rich deck has two slides: a title, text box and movie on slide 1, and a
                // title on slide 2.
                string rich = Deck("empty-rich.pptx", Pptx.Title(2, "Moving") + TextBox(3, "Fly in", "Arial") + movie, Pptx.Title(2, "Cut"));
                // Adds a timing tree to slide 1 whose set behaviour targets shape id 3, the "Fly
                // in" text box, which counts as an animation.
                AppendToSlide(rich, 1, "<p:timing><p:tnLst><p:par><p:cTn id=\"1\"><p:childTnLst><p:set><p:cBhvr><p:cTn id=\"2\"/><p:tgtEl><p:spTgt spid=\"3\"/></p:tgtEl></p:cBhvr></p:set></p:childTnLst></p:cTn></p:par></p:tnLst></p:timing>");
                // An empty transition element on slide 2.
                AppendToSlide(rich, 2, "<p:transition/>");
                // Each deck adds three messages, so messages 0 to 2 belong to the plain deck and 3
                // to 5 to the rich one.
                foreach (string deck in new[] { plain, rich })
                {
                    var nodes = Panel(deck, "WCAG 2.0", out var panel, out _);
                    using (panel)
                    {
                        var empty = Checkpoint<GarsaNex.PAW.Converters.PowerPoint.Verifiers.Empty.frmEmptyInfo>(nodes);
                        // The message label is a private field of VerifierBase, read by reflection
                        // so the shown text can be compared.
                        var message = (Label)typeof(VerifierBase).GetField("messageLabel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(empty);
                        foreach (string name in new[] { "Scripts, Plug-ins and Animations", "Applets and Plug-ins", "Timed Response" })
                        {
                            // One form serves three checkpoints; swapping VerifierInfo before each
                            // LoadData chooses which check runs and which message is shown.
                            empty.VerifierInfo = new VerifierInformation(name, name, "", "", name, "");
                            empty.LoadData();
                            messages.Add(message.Text);
                        }
                    }
                }
            });
            // messages[3], the scripts message for the rich deck, is not asserted; messages 4 and
            // 5 come from the movie and the timing tree.
            Assert.Equal("Not applicable; no scripts detected.", messages[0]);
            Assert.StartsWith("Not applicable; no objects", messages[1]);
            Assert.Equal("Not applicable; no animations are present.", messages[2]);
            Assert.StartsWith("This document contains one or more objects requiring an applet", messages[4]);
            Assert.Contains("has detected animation effects", messages[5]);
        }

        [Fact]
        public void Links_ListsRepeatedLinkTargets()
        {
            List<string> listed = null;
            Installation.Run(() =>
            {
                // Two bullets share one link target and one bullet has no link, so the shared
                // target should be listed once per use.
                var nodes = Panel(Deck("links.pptx", Pptx.Title(2, "Links") + Pptx.Bullets(3, "Home|http://example.com/", "Plain", "Again|http://example.com/")), "WCAG 2.0", out var panel, out _);
                using (panel)
                {
                    var links = Checkpoint<GarsaNex.PAW.Converters.PowerPoint.Verifiers.NavigationLinks.frmNavigationLinksInfo>(nodes);
                    // Applicability is checked before LoadData, so it must not depend on the list
                    // having been filled.
                    Assert.True(links.IsApplicable);
                    links.LoadData();
                    listed = Installation.Find<ListBox>(links, "lstHyperlinks").Items.Cast<HyperLinkInfo>().Select(l => l.hyperLink.Address).ToList();
                }
            });
            Assert.Equal(new[] { "http://example.com/", "http://example.com/" }, listed);
        }

        [Fact]
        public void UseOfColor_ListsSlidesWithImagesAndTables_MakesGreyFilterLens()
        {
            List<string> listed = null;
            bool filterShown = false;
            Installation.Run(() =>
            {
                // Slide 1 holds a picture, slide 2 only a title and slide 3 a two-by-two table, so
                // slides 1 and 3 should be listed.
                var nodes = Panel(Deck("color.pptx", Pptx.Title(2, "Logo") + Pptx.Picture(3, "Logo"), Pptx.Title(2, "Words"),
                    Pptx.Title(2, "Figures") + Pptx.Table(3, new[,] { { "A", "B" }, { "1", "2" } })), "WCAG 2.0", out var panel, out _);
                using (panel)
                {
                    var color = Checkpoint<GarsaNex.PAW.Converters.PowerPoint.Verifiers.UseColor.frmUseColor>(nodes);
                    color.LoadData();
                    listed = Installation.Find<ListBox>(color, "lstPages").Items.Cast<object>().Select(i => i.ToString()).ToList();
                    // Showing the lens (a shaped, screen-capturing window) ends a Mono process; its making is run.
                    using (var filter = new GarsaNex.PAW.Converters.PowerPoint.Verifiers.UseColor.UseColorFilter())
                        filterShown = filter.Region != null && typeof(GarsaNex.PAW.Converters.PowerPoint.Verifiers.UseColor.UseColorFilter)
                            .GetField("_Background", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(filter) is Bitmap b && b.Width == 300;
                }
            });
            // Two entries remain, the first naming slide 1 and the second slide 3; the text-only
            // slide 2 is left out.
            Assert.Equal(2, listed.Count);
            Assert.Contains("1", listed[0]);
            Assert.Contains("3", listed[1]);
            Assert.True(filterShown);
        }

        [Fact]
        public void ColorContrast_ListsTextWhoseColoursFailTheRatio()
        {
            List<string> listed = null;
            Installation.Run(() =>
            {
                // Scheme colours go through the default colour map: tx1 on bg2 is dark on light, and
                // black on lt1 (the system window colour) is black on white.
                string fill = "<a:solidFill><a:schemeClr val=\"{0}\"/></a:solidFill>";
                // TextBox 5 gets a bg2 shape fill and a tx1 run fill, inserted before the closing
                // spPr and before the run's latin element. TextBox 6 keeps black text on an lt1
                // fill. Both pairs should pass the ratio.
                string scheme = TextBox(5, "Scheme", "Arial").Replace("</p:spPr>", string.Format(fill, "bg2") + "</p:spPr>").Replace("<a:latin", string.Format(fill, "tx1") + "<a:latin")
                    + TextBox(6, "Window", "Arial", "000000").Replace("</p:spPr>", string.Format(fill, "lt1") + "</p:spPr>");
                // Pale text with no fill over a pale box away from the slide's left edge.
                string overBox = $"<p:sp><p:nvSpPr><p:cNvPr id=\"7\" name=\"Rectangle 7\"/><p:cNvSpPr/><p:nvPr/></p:nvSpPr><p:spPr>{Pptx.Xfrm(400, 300, 200, 40)}<a:prstGeom prst=\"rect\"><a:avLst/></a:prstGeom>" +
                    "<a:solidFill><a:srgbClr val=\"FFFF99\"/></a:solidFill></p:spPr></p:sp>" + TextBox(8, "Over", "Arial", "FFFF66").Replace(Pptx.Xfrm(36, 300, 200, 40), Pptx.Xfrm(400, 300, 200, 40));
                // Pale text after paragraph properties, and a plain table with a pale cell.
                string aligned = TextBox(9, "Centred", "Arial", "FFFF66").Replace("<a:p><a:r>", "<a:p><a:pPr algn=\"ctr\"/><a:r>").Replace(Pptx.Xfrm(36, 300, 200, 40), Pptx.Xfrm(36, 450, 200, 40));
                // Only the "Low" cell gets a run property with pale text; "High" keeps the default
                // colour.
                string table = Pptx.Table(10, new[,] { { "Low", "High" } }).Replace("<a:r><a:t>Low", "<a:r><a:rPr><a:solidFill><a:srgbClr val=\"FFFF66\"/></a:solidFill></a:rPr><a:t>Low");
                string deck = Deck("contrast.pptx", Pptx.Title(2, "Contrast") + TextBox(3, "Pale", "Arial", "FFFF66") + TextBox(4, "Dark", "Arial", "000000") + scheme + overBox + aligned + table);
                // The theme is added after the deck is written because Theme patches the file on
                // disk.
                Theme(deck);
                var nodes = Panel(deck, "WCAG 2.0", out var panel, out _);
                using (panel)
                {
                    var contrast = Checkpoint<GarsaNex.PAW.Converters.PowerPoint.Verifiers.ColorContrast.frmColorContrast>(nodes);
                    contrast.LoadData();
                    // Table cells are shown by their text, tagged "[Table Cell]", and other
                    // entries by shape name.
                    listed = Installation.Find<ListBox>(contrast, "lstStyles").Items.Cast<PPUtility.ShapeInfo>().Select(i => i.PDFTag == "[Table Cell]" ? i.shape.TextFrame.TextRange.Text : i.shape.Name).ToList();
                }
            });
            // Pale text on the slide, over the pale box, after paragraph properties and in the
            // table cell fails; TextBox 4, 5 and 6 and the rectangle do not appear.
            Assert.Equal(new[] { "TextBox 3", "TextBox 8", "TextBox 9", "Low" }, listed);
        }

        /// <summary>
        /// Four controls on one slide, ids 3 to 6: a text box, a label, a text box and a check box.
        /// </summary>
        static string FormDeck(string name)
            => Deck(name, Pptx.Title(2, "Order") + Pptx.Ole(3, "Forms.TextBox.1") + Pptx.Ole(4, "Forms.Label.1") + Pptx.Ole(5, "Forms.TextBox.1") + Pptx.Ole(6, "Forms.CheckBox.1"));

        [Fact]
        public void FormSize_ListsFieldsWithTheirSizes()
        {
            List<string> listed = null;
            Installation.Run(() =>
            {
                // The Section 508 standard is used here, unlike the other panel tests.
                var nodes = Panel(FormDeck("formsize.pptx"), "Section 508", out var panel, out _);
                using (panel)
                {
                    var size = Checkpoint<GarsaNex.PAW.Converters.PowerPoint.Verifiers.FormSize.frmFormSize>(nodes);
                    size.LoadData();
                    // Each field is shown as its ToString followed by width x height, e.g. "Object
                    // 3 200x100".
                    listed = Installation.Find<ListBox>(size, "lstFromControls").Items.Cast<PPUtility.FormField>().Select(f => $"{f} {f.Width}x{f.Height}").ToList();
                }
            });
            // The label, Object 4, is not listed; only the three input fields are.
            Assert.Equal(new[] { "Object 3 200x100", "Object 5 200x100", "Object 6 200x100" }, listed);
        }

        [Fact]
        public void DuplicateLabels_ListsFieldsSharingTheirLabel()
        {
            List<string> listed = null;
            Installation.Run(() =>
            {
                var nodes = Panel(FormDeck("duplicates.pptx"), "WCAG 2.0", out var panel, out var app);
                using (panel)
                {
                    // The labels (help texts) the form checkpoints store for each field.
                    var slide = app.ActivePresentation.Slides[1];
                    // Help texts are stored by making a FormField over each shape; Objects 3 and 5
                    // share "Name" and Object 6 is alone.
                    foreach (var (shape, label) in new[] { ("Object 3", "Name"), ("Object 5", "Name"), ("Object 6", "Subscribe") })
                        new PPUtility.FormField(slide, slide.Shapes[shape], null).HelpText = label;
                    var duplicates = Checkpoint<GarsaNex.PAW.Converters.PowerPoint.Verifiers.DuplicateLabelsandHeadings.frmDuplicateLabelsandHeadings>(nodes);
                    Assert.True(duplicates.IsApplicable);
                    duplicates.LoadData();
                    listed = Installation.Find<ListBox>(duplicates, "FormsListBox").Items.Cast<PPUtility.FormField>().Select(f => f.ToString()).ToList();
                }
            });
            // Only the two fields sharing a label are listed; the field with a unique label is
            // not.
            Assert.Equal(new[] { "Object 3", "Object 5" }, listed);
        }

        /// <summary>
        /// The alt-text and style-mapping checkpoints (WPF panels, not made under Mono) store what is entered through
        /// the object's ShapeInfo; the tagger reads it from there.
        /// </summary>
        [Fact]
        public void AltTextAndStyleMapping_EnteredValuesReachTheTagFile()
        {
            XmlDocument tag = null;
            Installation.Run(() =>
            {
                // Only the converter is attached here, without a panel; Attach returns it for the
                // tag run below.
                var converter = PowerPointConverterTests.Attach(Deck("mapping.pptx", Pptx.Title(2, "Plan") + TextBox(3, "Milestones", "Arial") + Pptx.Picture(4, "")), out var app);
                var slide = app.ActivePresentation.Slides[1];
                // The ShapeInfo is built with the same shape in both shape arguments, null for the
                // next two and -1 for the last.
                var note = new PPUtility.ShapeInfo(slide, Shape(app, 1, "TextBox 3"), Shape(app, 1, "TextBox 3"), null, null, -1);
                // The heading tag and bookmark flag set here should come out as an H2 element with
                // a bookmark title taken from the text.
                note.PDFTag = "H2";
                note.IsBookMark = true;
                var picture = new PPUtility.ShapeInfo(slide, Shape(app, 1, "Picture 4"), Shape(app, 1, "Picture 4"), null, null, -1);
                picture.AlternativeText = "Timeline of the plan";
                picture.Artifact = false;
                // Tag runs the tagger over the converter and returns the tag file as XML; the
                // second argument to Run names the progress dialog as a form it allows.
                tag = PowerPointConverterTests.Tag(converter);
            }, f => f is ProgressDialog);
            // The text box is a level-2 heading that is bookmarked under its text; the picture carries the alt text.
            Assert.Equal("Milestones", ((XmlElement)tag.SelectSingleNode("/PAW/Structure/Document/H2")).GetAttribute("BookmarkTitle"));
            // The figure entry carries the alt text set on the picture.
            Assert.Equal("Timeline of the plan", ((XmlElement)tag.SelectSingleNode("/PAW/Data/Figure")).GetAttribute("XPalinAltText"));
        }

        /// <summary>What the table checkpoint (WPF panel) stores per table: type, header rows, reading direction.</summary>
        [Fact]
        public void Tables_TypeAndHeadersStoredPerTable_ReachTheTagFile()
        {
            XmlDocument tag = null;
            Installation.Run(() =>
            {
                var converter = PowerPointConverterTests.Attach(Deck("tabletypes.pptx", Pptx.Title(2, "Sales") + Pptx.Table(3, new[,] { { "Region", "Sales" }, { "North", "120" } })), out _);
                // Loads the deck's tables and requires exactly one, which is the two-by-two table
                // on slide 1.
                var table = PPUtility.LoadTables(PowerPointConverter.PPDoc, true).Values.Single();
                // One header row and no header column are stored, so the first row becomes header
                // cells and the second data cells.
                table.TableType = PPUtility.DataTableType.TABULAR_MATRIX;
                table.HeaderRows = 1;
                table.HeaderColumns = 0;
                // A custom attribute set on the table's stored XML; it should reappear on the
                // Table element of the tag file.
                Microsoft.Office.Core.CustomXMLExt.SetAttribute(table.xTable, System.Xml.enMetaTags.ppmattexttag, "H");
                tag = PowerPointConverterTests.Tag(converter);
            }, f => f is ProgressDialog);
            var rows = tag.SelectNodes("/PAW/Structure/Document/Table/TR").Cast<XmlElement>().ToList();
            // Each first-row cell is a TH scoped to its column.
            Assert.Equal(new[] { "TH:Column", "TH:Column" }, rows[0].ChildNodes.Cast<XmlElement>().Select(c => c.Name + ":" + c.GetAttribute("Scope")));
            Assert.Equal(new[] { "TD", "TD" }, rows[1].ChildNodes.Cast<XmlElement>().Select(c => c.Name));
            // The first data cell links to the first header cell's CellID, which ties data cells
            // to their column headers.
            Assert.Equal(((XmlElement)rows[0].FirstChild).GetAttribute("CellID"), ((XmlElement)rows[1].FirstChild).GetAttribute("LinkedHeaders"));
            Assert.Equal("H", ((XmlElement)rows[0].ParentNode).GetAttribute("ppmattexttag"));
        }

        /// <summary>What the form checkpoints (WPF panels) store per field: help text and maximum length.</summary>
        [Fact]
        public void Forms_FieldDataStoredPerField_ReachesTheTagFile()
        {
            XmlDocument tag = null;
            Installation.Run(() =>
            {
                var converter = PowerPointConverterTests.Attach(FormDeck("formdata.pptx"), out var app);
                var slide = app.ActivePresentation.Slides[1];
                // The FormField stores help text and a maximum length of 20 for Object 3 only.
                var field = new PPUtility.FormField(slide, slide.Shapes["Object 3"], null);
                field.HelpText = "Your name";
                field.MaxFieldLength = 20;
                tag = PowerPointConverterTests.Tag(converter);
            }, f => f is ProgressDialog);
            var form = (XmlElement)tag.SelectSingleNode("/PAW/Data/Form[@FieldName='Object 3']");
            // Tooltip and maximum length are joined with "|" so one assertion checks both values.
            Assert.Equal("Your name|20", form.GetAttribute("ToolTip") + "|" + form.GetAttribute("MaxLen"));
            // Object 5, for which nothing was stored, still gets a Form entry with an empty
            // tooltip.
            Assert.Equal("", ((XmlElement)tag.SelectSingleNode("/PAW/Data/Form[@FieldName='Object 5']")).GetAttribute("ToolTip"));
        }
    }
}
