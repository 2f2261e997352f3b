using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.Converters.ConverterManager;
using GarsaNex.PAW.Converters.PowerPoint;
using iTextSharp.text.pdf;
using Microsoft.Office.Core;
using PowerPointStandIn;
using Xunit;

namespace PAW.Tests
{
    /// <summary>Writes a small .pptx: one master and layout, the given slides (shape-tree XML), a picture part.</summary>
    internal static class Pptx
    {
        /// <summary>
        /// Every part is fed as raw text, so each root element declares these prefixes itself.
        /// </summary>
        const string Ns = "xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" " +
                          "xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" " +
                          "xmlns:p=\"http://schemas.openxmlformats.org/presentationml/2006/main\"";
        /// <summary>
        /// The group shape takes id 1, so the shapes built by these helpers use ids from 2 upward.
        /// </summary>
        const string Tree = "<p:nvGrpSpPr><p:cNvPr id=\"1\" name=\"\"/><p:cNvGrpSpPr/><p:nvPr/></p:nvGrpSpPr><p:grpSpPr/>";

        /// <summary>
        /// Sizes are given in points, at 12700 EMU per point. Xfrm(36, 20, 640, 60) gives off
        /// 457200, 254000 and ext 8128000, 762000. The slide is 9144000 x 6858000 EMU, which is 720
        /// x 540 points.
        /// </summary>
        public static string Xfrm(int x, int y, int w, int h)
            => $"<a:xfrm><a:off x=\"{x * 12700}\" y=\"{y * 12700}\"/><a:ext cx=\"{w * 12700}\" cy=\"{h * 12700}\"/></a:xfrm>";

        public static string Title(int id, string text)
            => $"<p:sp><p:nvSpPr><p:cNvPr id=\"{id}\" name=\"Title {id}\"/><p:cNvSpPr/><p:nvPr><p:ph type=\"title\"/></p:nvPr></p:nvSpPr>" +
               $"<p:spPr>{Xfrm(36, 20, 640, 60)}</p:spPr><p:txBody><a:bodyPr/><a:p><a:r><a:t>{text}</a:t></a:r></a:p></p:txBody></p:sp>";

        /// <summary>A body placeholder: one bulleted paragraph per item; an item "text|url" carries a hyperlink.</summary>
        public static string Bullets(int id, params string[] items)
        {
            var sb = new StringBuilder($"<p:sp><p:nvSpPr><p:cNvPr id=\"{id}\" name=\"Content {id}\"/><p:cNvSpPr/><p:nvPr><p:ph idx=\"1\"/></p:nvPr></p:nvSpPr>" +
                                       $"<p:spPr>{Xfrm(36, 100, 300, 200)}</p:spPr><p:txBody><a:bodyPr/>");
            foreach (var item in items)
            {
                var parts = item.Split('|');
                string link = parts.Length > 1 ? "<a:hlinkClick r:id=\"rIdH\"/>" : "";
                // The text goes in unescaped, so an item may hold markup that closes this run and
                // opens others, as the PDF test does.
                sb.Append($"<a:p><a:pPr><a:buChar char=\"•\"/></a:pPr><a:r><a:rPr lang=\"en-US\">{link}</a:rPr><a:t>{parts[0]}</a:t></a:r></a:p>");
            }
            return sb + "</p:txBody></p:sp>";
        }

        public static string Table(int id, string[,] cells)
        {
            // The frame is 300 x 80 points, which matches two 150-point columns and two 40-point
            // rows.
            var sb = new StringBuilder($"<p:graphicFrame><p:nvGraphicFramePr><p:cNvPr id=\"{id}\" name=\"Table {id}\"/><p:cNvGraphicFramePr/><p:nvPr/></p:nvGraphicFramePr>" +
                                       $"<p:xfrm><a:off x=\"{360 * 12700}\" y=\"{100 * 12700}\"/><a:ext cx=\"{300 * 12700}\" cy=\"{80 * 12700}\"/></p:xfrm>" +
                                       "<a:graphic><a:graphicData uri=\"http://schemas.openxmlformats.org/drawingml/2006/table\"><a:tbl><a:tblPr firstRow=\"1\"/><a:tblGrid>");
            for (int c = 0; c < cells.GetLength(1); c++)
                sb.Append($"<a:gridCol w=\"{150 * 12700}\"/>");
            sb.Append("</a:tblGrid>");
            for (int r = 0; r < cells.GetLength(0); r++)
            {
                sb.Append($"<a:tr h=\"{40 * 12700}\">");
                for (int c = 0; c < cells.GetLength(1); c++)
                    sb.Append($"<a:tc><a:txBody><a:bodyPr/><a:p><a:r><a:t>{cells[r, c]}</a:t></a:r></a:p></a:txBody></a:tc>");
                sb.Append("</a:tr>");
            }
            return sb + "</a:tbl></a:graphicData></a:graphic></p:graphicFrame>";
        }

        /// <summary>
        /// descr is the alternative text the tag and PDF tests look for. rIdImg is the 8x8 PNG that
        /// Make adds to every slide.
        /// </summary>
        public static string Picture(int id, string alt)
            => $"<p:pic><p:nvPicPr><p:cNvPr id=\"{id}\" name=\"Picture {id}\" descr=\"{alt}\"/><p:cNvPicPr/><p:nvPr/></p:nvPicPr>" +
               $"<p:blipFill><a:blip r:embed=\"rIdImg\"/><a:stretch><a:fillRect/></a:stretch></p:blipFill>" +
               $"<p:spPr>{Xfrm(400, 300, 100, 100)}<a:prstGeom prst=\"rect\"><a:avLst/></a:prstGeom></p:spPr></p:pic>";

        /// <summary>
        /// The object has only a progId and no embedded data, which is enough for validation to
        /// refuse it.
        /// </summary>
        public static string Ole(int id, string progId)
            => $"<p:graphicFrame><p:nvGraphicFramePr><p:cNvPr id=\"{id}\" name=\"Object {id}\"/><p:cNvGraphicFramePr/><p:nvPr/></p:nvGraphicFramePr>" +
               $"<p:xfrm><a:off x=\"{100 * 12700}\" y=\"{300 * 12700}\"/><a:ext cx=\"{200 * 12700}\" cy=\"{100 * 12700}\"/></p:xfrm>" +
               $"<a:graphic><a:graphicData uri=\"http://schemas.openxmlformats.org/presentationml/2006/ole\"><p:oleObj name=\"Object\" progId=\"{progId}\"/></a:graphicData></a:graphic></p:graphicFrame>";

        /// <summary>Each slide: (hidden, shape-tree content).</summary>
        public static string Make(string path, params (bool hidden, string shapes)[] slides)
        {
            // The helpers depend on these fixed relationship ids: rIdM, rIdL, rIdS1..n, and on
            // each slide rIdH and rIdImg.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var doc = PresentationDocument.Create(path, PresentationDocumentType.Presentation))
            {
                var pres = doc.AddPresentationPart();
                var master = pres.AddNewPart<SlideMasterPart>("rIdM");
                var layout = master.AddNewPart<SlideLayoutPart>("rIdL");
                // The layout must point back to its master as well as being reached from it.
                layout.AddPart(master, "rIdM");
                Feed(master, $"<p:sldMaster {Ns}><p:cSld><p:spTree>{Tree}</p:spTree></p:cSld>" +
                             "<p:clrMap bg1=\"lt1\" tx1=\"dk1\" bg2=\"lt2\" tx2=\"dk2\" accent1=\"accent1\" accent2=\"accent2\" accent3=\"accent3\" " +
                             "accent4=\"accent4\" accent5=\"accent5\" accent6=\"accent6\" hlink=\"hlink\" folHlink=\"folHlink\"/>" +
                             "<p:sldLayoutIdLst><p:sldLayoutId id=\"2147483649\" r:id=\"rIdL\"/></p:sldLayoutIdLst></p:sldMaster>");
                Feed(layout, $"<p:sldLayout {Ns} type=\"obj\"><p:cSld name=\"Title and Content\"><p:spTree>{Tree}</p:spTree></p:cSld></p:sldLayout>");
                var ids = new StringBuilder();
                for (int i = 0; i < slides.Length; i++)
                {
                    var slide = pres.AddNewPart<SlidePart>("rIdS" + (i + 1));
                    slide.AddPart(layout, "rIdL");
                    // Every slide gets the link and the image, even when unused, so the helpers'
                    // fixed ids always resolve.
                    slide.AddHyperlinkRelationship(new Uri("http://example.com/"), true, "rIdH");
                    using (var png = new MemoryStream())
                    {
                        using (var bmp = new Bitmap(8, 8)) bmp.Save(png, ImageFormat.Png);
                        // The stream is rewound so FeedData reads the PNG from its start.
                        png.Position = 0;
                        slide.AddImagePart(ImagePartType.Png, "rIdImg").FeedData(png);
                    }
                    Feed(slide, $"<p:sld {Ns}{(slides[i].hidden ? " show=\"0\"" : "")}><p:cSld><p:spTree>{Tree}{slides[i].shapes}</p:spTree></p:cSld></p:sld>");
                    // Slide ids start at 256; the third slide gets id 258 and r:id rIdS3.
                    ids.Append($"<p:sldId id=\"{256 + i}\" r:id=\"rIdS{i + 1}\"/>");
                }
                Feed(pres, $"<p:presentation {Ns}><p:sldMasterIdLst><p:sldMasterId id=\"2147483648\" r:id=\"rIdM\"/></p:sldMasterIdLst>" +
                           $"<p:sldIdLst>{ids}</p:sldIdLst><p:sldSz cx=\"9144000\" cy=\"6858000\"/><p:notesSz cx=\"6858000\" cy=\"9144000\"/></p:presentation>");
            }
            return path;
        }

        static void Feed(OpenXmlPart part, string xml)
        {
            // The text is written as UTF-8, as the declaration says, because the bullet character
            // is not ASCII.
            using (var s = new MemoryStream(Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" + xml)))
                part.FeedData(s);
        }
    }

    [Collection("Settings.xml")]
    public class PowerPointConverterTests
    {
        /// <summary>
        /// All tests share this folder; a deck with the same name is overwritten.
        /// </summary>
        internal static readonly string Dir = Path.Combine(Path.GetTempPath(), "paw-ppt-tests");

        /// <summary>The deck the jobs run on: title, bullets with a link, table and picture; a hidden slide; a closing slide.</summary>
        internal static string Deck(string name, string bullet = "Revenue grew")
        {
            // Slide 2 is hidden, so slides 1 and 3 become pages 1 and 2. The bullet argument
            // replaces only the first bullet's text.
            return Pptx.Make(Path.Combine(Dir, name),
                (false, Pptx.Title(2, "Quarterly report") + Pptx.Bullets(3, bullet, "See the site|http://example.com/")
                        + Pptx.Table(4, new[,] { { "Region", "Sales" }, { "North", "120" } }) + Pptx.Picture(5, "Company logo")),
                (true, Pptx.Title(2, "Secret slide") + Pptx.Bullets(3, "Hidden one", "Hidden two")),
                (false, Pptx.Title(2, "Summary") + Pptx.Bullets(3, "Thank you")));
        }

        /// <summary>Opens the deck in the stand-in and attaches the converter as the add-in does (factory, validation,
        /// working file name, preparation).</summary>
        internal static IDocumentConverter Attach(string pptx, out PowerPointApp app)
        {
            app = new PowerPointApp();
            app.Open(pptx);
            Globals.StatusEvent = (f, i, s) => { };
            // The factory keeps the first converter it made, and the path it read first, for the whole process.
            var factory = typeof(DocumentConverterFactory);
            const System.Reflection.BindingFlags Static = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
            // Clearing the kept converter makes LoadConverter build one for this deck.
            factory.GetField("documentConverter", Static).SetValue(null, null);
            // AppFolder is joined by plain concatenation, so its value must end with a path
            // separator.
            factory.GetField("PowrPointConverterAssembly", Static).SetValue(null, RegistryUtility.GetValue("AppFolder") + "GarsaNex.PAW.Converters.PowerPoint.dll");
            IDocumentConverter converter = DocumentConverterFactory.LoadConverter(app);
            Globals.CONVERTER = converter;
            string error = "";
            Assert.True(converter.ValidateDocument(ref error), error);
            // This is set only after validation passes. Tag reads TempDocName + ".tag".
            Globals.TempDocName = RegistryUtility.GetWorkingFilename(converter.DocName);
            converter.Initialize();
            return converter;
        }

        /// <summary>Runs the converter's jobs in a progress dialog as the add-in does; no other dialog may come up.</summary>
        private static void Jobs(params (string name, TaskExecuter job)[] jobs)
        {
            using (var pd = new ProgressDialog("PDF"))
            {
                foreach (var job in jobs)
                    pd.AddTask(new TaskInfo(job.name, job.job, pd));
                pd.ShowDialog();
            }
            Assert.DoesNotContain(Installation.Dialogs, d => d != "PDF");
        }

        internal static XmlDocument Tag(IDocumentConverter converter)
        {
            var fa = new log4net.Appender.FileAppender { File = "/tmp/ppt.log", Layout = new log4net.Layout.PatternLayout("%message%newline%exception") };
            fa.ActivateOptions(); log4net.Config.BasicConfigurator.Configure(fa);
            Jobs(("Tagging", converter.TagDocument));
            var tag = new XmlDocument();
            tag.Load(Globals.TempDocName + ".tag");
            return tag;
        }

        [Fact]
        public void LoadConverter_PicksPowerPointConverter_ValidateRefusesUnsupportedObject()
        {
            Installation.Run(() =>
            {
                var converter = Attach(Deck("attach.pptx"), out var app);
                Assert.IsType<PowerPointConverter>(converter);
                Assert.Equal(Globals.enOfficeAppType.PowerPoint, converter.SupportedApp);
                Assert.Same(app.ActiveWindow, converter.ActiveOfficeWindow);
                Assert.Equal("16.0", converter.AppVersion);

                var other = new PowerPointApp();
                other.Open(Pptx.Make(Path.Combine(Dir, "ole.pptx"), (false, Pptx.Title(2, "Embedded") + Pptx.Ole(3, "PowerPoint.Show.12"))));
                // The factory is not reset here, so this is the converter kept from Attach,
                // checked against the other presentation.
                var again = DocumentConverterFactory.LoadConverter(other);
                string error = "";
                Assert.False(again.ValidateDocument(ref error));
                Assert.Equal(ResourceManager.GetString("MSG_UNSUPPORTED_OBJECT"), error);
            });
        }

        [Fact]
        public void TagDocument_WritesVisibleSlidesStructure()
        {
            Installation.Run(() =>
            {
                var tag = Tag(Attach(Deck("tag.pptx"), out _));
                var data = tag.SelectSingleNode("/PAW/Data");
                // Titles and texts as spans of the visible slides (1 and 3, now pages 1 and 2).
                Assert.Equal(new[] { "Quarterly report|1", "Revenue grew|1", "See the site|1", "Region|1", "Sales|1", "North|1", "120|1", "Summary|2", "Thank you|2" },
                    data.SelectNodes("*[@AT!='']").Cast<XmlElement>().Select(e => e.GetAttribute("AT").Trim() + "|" + e.GetAttribute("pageNo")));
                // The bulleted body is a list of two items on page 1, the closing slide's a list of one on page 2.
                var lists = tag.SelectNodes("/PAW/Structure/Document/L");
                Assert.Equal(new[] { "2|1", "1|2" }, lists.Cast<XmlElement>().Select(l => l.SelectNodes("LI/LBody").Count + "|" + l.GetAttribute("pageNo")));
                // The table with its rows and cells, read from the slide's 2x2 table.
                Assert.Equal(new[] { 2, 2 }, tag.SelectNodes("//Structure//Table/TR").Cast<XmlNode>().Select(r => r.ChildNodes.Count));
                // The picture with its alternative text; the link with its address and text.
                Assert.Equal("Company logo", ((XmlElement)data.SelectSingleNode("Figure")).GetAttribute("XPalinAltText"));
                var link = (XmlElement)tag.SelectSingleNode("/PAW/HyperLinks/Link");
                Assert.Equal("http://example.com/|See the site", link.GetAttribute("TargetURL") + "|" + link.GetAttribute("text"));
                // Nothing of the hidden slide.
                Assert.DoesNotContain("Secret", tag.OuterXml);
            }, f => f is ProgressDialog);
        }

        private static string Text(string pdf, int page)
        {
            return EmfTests.Run("pdftotext", $"-f {page} -l {page} \"{pdf}\" -");
        }

        /// <summary>Structure element names under a structure dictionary, depth first, with their /Alt.</summary>
        private static List<string> Structure(PdfDictionary elem, List<string> into, List<PdfDictionary> elems = null)
        {
            // K may be a single object, an array, an indirect reference or missing. MCIDs and null
            // entries fall out at the OfType filter below.
            PdfObject k = PdfReader.GetPdfObject(elem.Get(PdfName.K));
            var kids = k is PdfArray a ? a.ArrayList.Select(PdfReader.GetPdfObject).ToList() : new List<PdfObject> { k };
            // Only dictionaries with /S are structure elements; marked-content and object
            // references are skipped.
            foreach (var d in kids.OfType<PdfDictionary>().Where(d => d.Get(PdfName.S) != null))
            {
                var alt = d.GetAsString(PdfName.Alt);
                // DecodeName drops the slash, so /Figure with Alt "Company logo" becomes
                // "Figure=Company logo".
                into.Add(PdfName.DecodeName(d.GetAsName(PdfName.S).ToString()) + (alt == null ? "" : "=" + alt.ToUnicodeString()));
                // elems grows in step with into, so an index found in the names addresses the same
                // element here.
                elems?.Add(d);
                Structure(d, into, elems);
            }
            return into;
        }

        [Fact]
        public void GeneratePdf_ThroughExporter_GivesTaggedPdfOfVisibleSlides()
        {
            Installation.Run(() =>
            {
                // The first bullet jumps to the last slide shown (the hidden one is not a page) before a link to a site (its words going on in a bold run) and a jump to the next slide, from the middle of its text.
                string run(string click, string text) => "</a:t></a:r><a:r><a:rPr lang=\"en-US\"><a:hlinkClick " + click + "/></a:rPr><a:t>" + text + "</a:t></a:r><a:r><a:rPr lang=\"en-US\"/><a:t>";
                var converter = Attach(Deck("pdf.pptx", "See " + run("r:id=\"\" action=\"ppaction://hlinkshowjump?jump=lastslide\"", "the end") +
                    " or " + run("r:id=\"rIdH\"", "our </a:t></a:r><a:r><a:rPr lang=\"en-US\" b=\"1\"><a:hlinkClick r:id=\"rIdH\"/></a:rPr><a:t>site") + " and " + run("r:id=\"\" action=\"ppaction://hlinkshowjump?jump=nextslide\"", "on") + "."), out _);
                string pdf = Path.Combine(Dir, "pdf.pdf");
                // Deleting the file first stops a PDF from an earlier run from being read if
                // generation fails.
                File.Delete(pdf);
                Jobs(("Tagging", converter.TagDocument), ("Generating the PDF", p =>
                {
                    converter.GeneratePDF(pdf, new PowerPointDocExporter(p), p);
                    if (!p.IsAborting) p.End();
                }));
                var reader = new PdfReader(pdf);
                Assert.Equal(2, reader.NumberOfPages);
                // The structure of the .tag: the document, each slide's title before its list, the table with its rows.
                var elems = new List<PdfDictionary>();
                var tags = Structure(reader.Catalog.GetAsDict(PdfName.Structtreeroot), new List<string>(), elems);
                Assert.Equal(new[] { "Document", "P", "L" }, tags.Take(3));
                // The element just before the last list is the closing slide's title.
                Assert.Equal("P", tags[tags.LastIndexOf("L") - 1]);
                // The picture with its alternative text in its slide's reading order, before the closing slide; the link's text a Link to its address.
                Assert.Equal(new[] { "Figure=Company logo", "P", "L" }, tags.SkipWhile(t => !t.StartsWith("Figure")).Take(3));
                Assert.Equal("http://example.com/", WordConverterTests.LinkUri(elems[tags.LastIndexOf("Link")]));
                // Each jump's text is a Link of its own in a Reference between the bullet's words, going to the closing slide's page (the last, and the next).
                foreach (int reference in new[] { tags.IndexOf("Reference"), tags.LastIndexOf("Reference") })
                    Assert.Equal(reader.GetPageOrigRef(2).Number, ((PdfIndirectReference)WordConverterTests.LinkAction(elems[reference + 1]).GetAsArray(PdfName.D)[0]).Number);
                string structure = WordConverterTests.StructureText(pdf);
                // Object numbers change from run to run, so they are matched as \d+.
                Assert.Matches(@"""See ""\|Reference \(inline\)\|Link \(inline\)\|""the end""\|Object \d+ 0\|"" or ""\|Link \(inline\)\|""our ""\|""site""\|Object \d+ 0\|"" and ""\|Reference \(inline\)\|Link \(inline\)\|""on""\|Object \d+ 0\|""\.""\|LI", structure);
                // Each table cell (an unverified table's cells are P) holds its own text, row by row; none is left outside.
                Assert.Contains("Table (block)|TR|P (block)|P (block)|\"Region\"|P (block)|P (block)|\"Sales\"|TR|P (block)|P (block)|\"North\"|P (block)|P (block)|\"120\"|Figure|", structure);
                Assert.Equal(2, tags.Count(t => t == "L"));
                // There are three items in all: two on page 1 and one on page 2.
                Assert.Equal(3, tags.Count(t => t == "LI"));
                Assert.Equal(2, tags.Count(t => t == "TR"));
                // Slide 1 on page 1, slide 3 on page 2 (the stand-in spaces characters evenly).
                Assert.Contains("Quarterlyreport", Text(pdf, 1).Replace(" ", ""));
                Assert.Contains("Summary", Text(pdf, 2).Replace(" ", ""));
                Assert.DoesNotContain("Secret", Text(pdf, 1) + Text(pdf, 2));
                // The slide's text is marked as the content of its list items and paragraph.
                string content = Encoding.ASCII.GetString(reader.GetPageContent(1));
                Assert.Contains("/LBody <</MCID", content);
                Assert.Contains("/P <</MCID", content);
            }, f => f is ProgressDialog);
        }

        [Fact]
        public void DocumentChanged_FollowsTheText_ResetRemovesVerificationData()
        {
            Installation.Run(() =>
            {
                string path = Deck("hash.pptx");
                var converter = Attach(path, out var app);
                // The hash is taken before any checkpoint data is written.
                string hash = converter.GetDocumentHash();
                Assert.False(converter.DocumentChanged);
                // Checkpoint data is kept in the presentation's custom XML part.
                PPUtility.xPAW.SetChildAttribute("table", "1", System.Xml.enMetaTags.PAW_NS_TABLE_TYPE, "1");
                Assert.Equal(1, app.ActivePresentation.CustomXMLParts.SelectByNamespace("http://www.garsanex.com/PAWPP").Count);
                converter.ResetVerificationData();
                // Resetting removes the custom XML part itself, not just its contents.
                Assert.Equal(0, app.ActivePresentation.CustomXMLParts.SelectByNamespace("http://www.garsanex.com/PAWPP").Count);

                // The same presentation closed (the add-in listens), edited and reopened.
                bool closed = false;
                converter.CloseEvent += (s, e) => closed = true;
                app.ActivePresentation.Close();
                Assert.True(closed);
                // This rewrites the same file with a different first bullet.
                Deck("hash.pptx", "Revenue fell");
                var edited = new PowerPointApp();
                edited.Open(path);
                // The kept converter is handed the reopened presentation.
                Assert.Same(converter, DocumentConverterFactory.LoadConverter(edited));
                Assert.NotEqual(hash, converter.GetDocumentHash());
                Assert.True(converter.DocumentChanged);
                // The change is reported once; reading the property again gives false.
                Assert.False(converter.DocumentChanged);
            });
        }

        [Fact]
        public void MetaTagNames_SpellingsOfOneAttributeShareItsValue()
        {
            // An attribute written under one name and read under another is one member value with one
            // Description; two values may never share a Description.
            var byDescription = new Dictionary<string, object>();
            // The public static fields of an enum are its members, so two names for one value each
            // show up here.
            foreach (var field in typeof(System.Xml.enMetaTags).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
            {
                var tag = (System.Xml.enMetaTags)field.GetValue(null);
                // A member without a Description fails the test here.
                string description = ((System.ComponentModel.DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(System.ComponentModel.DescriptionAttribute))).Description;
                Assert.Equal(description, System.Xml.MetaDataFactory.GetEnumDescription(tag));
                if (byDescription.TryGetValue(description, out var other))
                    Assert.Equal(other, tag);
                byDescription[description] = tag;
            }
        }

        [Fact]
        public void LoadTables_Reload_RebuildsFromThePresentation()
        {
            Installation.Run(() =>
            {
                Attach(Deck("tables.pptx"), out _);
                // true makes the table list rebuild from the current presentation; this deck has
                // one table.
                Assert.Single(PPUtility.LoadTables(PowerPointConverter.PPDoc, true));
                var app = new PowerPointApp();
                app.Open(Pptx.Make(Path.Combine(Dir, "notables.pptx"), (false, Pptx.Title(2, "No tables"))));
                // Only PPDoc changing matters here; the converter returned is the kept one.
                DocumentConverterFactory.LoadConverter(app);
                Assert.Empty(PPUtility.LoadTables(PowerPointConverter.PPDoc, true));
            });
        }
    }
}
