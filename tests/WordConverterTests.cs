using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Xml;
using DocumentFormat.OpenXml.Packaging;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.Converters.ConverterManager;
using GarsaNex.PAW.Converters.Word;
using Xunit;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace PAW.Tests
{
    /// <summary>
    /// The Word converter's jobs as the add-in runs them: the factory loads the converter for the Word
    /// stand-in opened on a .docx made here, then validation, tagging, PDF generation and change detection.
    /// </summary>
    [Collection("Settings.xml")]
    public class WordConverterTests
    {
        private static readonly string Dir = Path.Combine(Path.GetTempPath(), "wordtests");
        private const string WNs = "xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\" " +
            "xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" " +
            "xmlns:wp=\"http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing\" " +
            "xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" " +
            "xmlns:pic=\"http://schemas.openxmlformats.org/drawingml/2006/picture\"";

        internal static string P(string text, string style = null, string extra = "")
        {
            return "<w:p>" + (style == null ? "" : "<w:pPr><w:pStyle w:val=\"" + style + "\"/>" + extra + "</w:pPr>") +
                (text == null ? "" : "<w:r><w:t xml:space=\"preserve\">" + text + "</w:t></w:r>") + "</w:p>";
        }

        internal static string Item(string text, int level)
        {
            return P(text, "ListParagraph", "<w:numPr><w:ilvl w:val=\"" + level + "\"/><w:numId w:val=\"1\"/></w:numPr>");
        }

        internal static string Cell(string text) { return "<w:tc><w:tcPr><w:tcW w:w=\"3000\" w:type=\"dxa\"/></w:tcPr>" + P(text) + "</w:tc>"; }

        internal static string Table(params string[][] rows)
        {
            return "<w:tbl><w:tblPr><w:tblW w:w=\"6000\" w:type=\"dxa\"/></w:tblPr><w:tblGrid><w:gridCol w:w=\"3000\"/><w:gridCol w:w=\"3000\"/></w:tblGrid>" +
                string.Concat(rows.Select((r, i) => "<w:tr>" + (i == 0 ? "<w:trPr><w:tblHeader/></w:trPr>" : "") + string.Concat(r.Select(Cell)) + "</w:tr>")) + "</w:tbl>";
        }

        internal static string Picture(string alt)
        {
            return "<w:p><w:r><w:drawing><wp:inline><wp:extent cx=\"914400\" cy=\"457200\"/><wp:docPr id=\"1\" name=\"Picture 1\" descr=\"" + alt + "\"/>" +
                "<a:graphic><a:graphicData uri=\"http://schemas.openxmlformats.org/drawingml/2006/picture\"><pic:pic><pic:nvPicPr><pic:cNvPr id=\"1\" name=\"p.png\"/><pic:cNvPicPr/></pic:nvPicPr>" +
                "<pic:blipFill><a:blip r:embed=\"rIdImg\"/></pic:blipFill><pic:spPr><a:xfrm><a:off x=\"0\" y=\"0\"/><a:ext cx=\"914400\" cy=\"457200\"/></a:xfrm><a:prstGeom prst=\"rect\"/></pic:spPr></pic:pic>" +
                "</a:graphicData></a:graphic></wp:inline></w:drawing></w:r></w:p>";
        }

        internal static string Link(string before, string text) {
            return "<w:p><w:r><w:t xml:space=\"preserve\">" + before + "</w:t></w:r><w:hyperlink r:id=\"rIdLink\"><w:r><w:rPr><w:rStyle w:val=\"Hyperlink\"/></w:rPr><w:t>" + text + "</w:t></w:r></w:hyperlink></w:p>";
        }

        internal static string Bookmarked(string name, string text)
        {
            return "<w:p><w:bookmarkStart w:id=\"0\" w:name=\"" + name + "\"/><w:r><w:t>" + text + "</w:t></w:r><w:bookmarkEnd w:id=\"0\"/></w:p>";
        }

        /// <summary>The document every job runs on: headings, text, a table with a header row, a two-level list, a picture with alt text, a hyperlink, a bookmark, a header and a footer.</summary>
        internal static string Sample(string intro = "Intro text of the report.")
        {
            return P("Annual Report", "Heading1") + P(intro) + P("Details", "Heading2") +
                Table(new[] { "Name", "Value" }, new[] { "Alpha", "One" }) +
                Item("First item", 0) + Item("Nested item", 1) + Item("Second item", 0) +
                Picture("Company logo") + Link("See ", "our site") + Bookmarked("Closing", "Closing words.");
        }

        /// <summary>Writes a .docx with the given body (styles, numbering, picture, link, header and footer parts) and returns its path.</summary>
        internal static string MakeDocx(string body, bool comment = false, string headerXml = null, string styles = "")
        {
            Directory.CreateDirectory(Dir);
            string path = Path.Combine(Dir, Guid.NewGuid().ToString("N").Substring(0, 8) + ".docx");
            using (var doc = WordprocessingDocument.Create(path, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                MainDocumentPart main = doc.AddMainDocumentPart();
                main.AddNewPart<StyleDefinitionsPart>().Styles = new W.Styles("<w:styles " + WNs + ">" +
                    Style("paragraph", "Normal", "Normal", null, true) + Style("paragraph", "Heading1", "heading 1", "Normal") +
                    Style("paragraph", "Heading2", "heading 2", "Normal") + Style("paragraph", "Heading3", "heading 3", "Normal") + Style("paragraph", "ListParagraph", "List Paragraph", "Normal") +
                    Style("character", "Hyperlink", "Hyperlink", null) + styles + "</w:styles>");
                main.AddNewPart<NumberingDefinitionsPart>().Numbering = new W.Numbering("<w:numbering " + WNs + "><w:abstractNum w:abstractNumId=\"0\">" +
                    "<w:lvl w:ilvl=\"0\"><w:start w:val=\"1\"/><w:numFmt w:val=\"decimal\"/><w:lvlText w:val=\"%1.\"/><w:pPr><w:ind w:left=\"720\" w:hanging=\"360\"/></w:pPr></w:lvl>" +
                    "<w:lvl w:ilvl=\"1\"><w:start w:val=\"1\"/><w:numFmt w:val=\"lowerLetter\"/><w:lvlText w:val=\"%2.\"/><w:pPr><w:ind w:left=\"1440\" w:hanging=\"360\"/></w:pPr></w:lvl>" +
                    "</w:abstractNum><w:num w:numId=\"1\"><w:abstractNumId w:val=\"0\"/></w:num></w:numbering>");
                ImagePart image = main.AddImagePart(ImagePartType.Png, "rIdImg");
                using (var bmp = new Bitmap(8, 4))
                using (var ms = new MemoryStream())
                {
                    bmp.Save(ms, ImageFormat.Png);
                    ms.Position = 0;
                    image.FeedData(ms);
                }
                main.AddHyperlinkRelationship(new Uri("http://example.com/"), true, "rIdLink");
                HeaderPart header = main.AddNewPart<HeaderPart>("rIdHeader");
                header.Header = new W.Header("<w:hdr " + WNs + ">" + (headerXml ?? P("Report header")) + "</w:hdr>");
                FooterPart footer = main.AddNewPart<FooterPart>("rIdFooter");
                footer.Footer = new W.Footer("<w:ftr " + WNs + ">" + P("Report footer") + "</w:ftr>");
                if (comment)
                    main.AddNewPart<WordprocessingCommentsPart>().Comments = new W.Comments("<w:comments " + WNs + "><w:comment w:id=\"0\" w:author=\"A\">" + P("Check") + "</w:comment></w:comments>");
                main.Document = new W.Document("<w:document " + WNs + "><w:body>" + body +
                    "<w:sectPr><w:headerReference w:type=\"default\" r:id=\"rIdHeader\"/><w:footerReference w:type=\"default\" r:id=\"rIdFooter\"/>" +
                    "<w:pgSz w:w=\"12240\" w:h=\"15840\"/><w:pgMar w:top=\"1440\" w:right=\"1440\" w:bottom=\"1440\" w:left=\"1440\" w:header=\"720\" w:footer=\"720\"/></w:sectPr></w:body></w:document>");
            }
            return path;
        }

        private static string Style(string type, string id, string name, string basedOn, bool isDefault = false)
        {
            return "<w:style w:type=\"" + type + "\" w:styleId=\"" + id + "\"" + (isDefault ? " w:default=\"1\"" : "") + "><w:name w:val=\"" + name + "\"/>" +
                (basedOn == null ? "" : "<w:basedOn w:val=\"" + basedOn + "\"/>") + "</w:style>";
        }

        /// <summary>
        /// Runs job with the installation laid out and the converter attached, as the add-in does: the factory
        /// loads it from AppFolder for the stand-in opened on docx; Globals point at it.
        /// </summary>
        internal static void WithConverter(string docx, Action<WordConverter> job)
        {
            Installation.Run(() =>
            {
                // The installer records the folder with its trailing separator; the factory appends the file name.
                Microsoft.Win32.Registry.LocalMachine.CreateSubKey(RegistryUtility.APPLICATION_REG_KEY).SetValue("AppFolder", AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\') + Path.DirectorySeparatorChar);
                var factory = typeof(DocumentConverterFactory);
                const System.Reflection.BindingFlags Static = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
                factory.GetField("documentConverter", Static).SetValue(null, null);
                factory.GetField("WordConverterAssembly", Static).SetValue(null, RegistryUtility.GetValue("AppFolder") + "GarsaNex.PAW.Converters.Word.dll");
                var app = new WordStandIn.WordApplication(docx);
                IDocumentConverter converter = DocumentConverterFactory.LoadConverter(app);
                Globals.CONVERTER = converter;
                Globals.TempDocName = Path.Combine(Dir, Path.GetFileNameWithoutExtension(docx));
                job(Assert.IsType<WordConverter>(converter));
            });
        }

        [Fact]
        public void FactoryAttachesWordConverterAndValidationRefusesCommentsAndRevisions()
        {
            string error = "";
            bool plain = false;
            WithConverter(MakeDocx(Sample()), c =>
            {
                Assert.Equal(Globals.enOfficeAppType.Word, c.SupportedApp);
                Assert.Equal("16.0", c.AppVersion);
                Assert.NotNull(c.ActiveOfficeWindow);
                plain = c.ValidateDocument(ref error);
            });
            Assert.True(plain, error);

            WithConverter(MakeDocx(Sample(), comment: true), c => plain = c.ValidateDocument(ref error));
            Assert.False(plain);
            Assert.Equal(ResourceManager.GetString("MSG_UNCOMMENT_DOC"), error);

            string revised = Sample().Replace(P("Intro text of the report."), "<w:p><w:ins w:id=\"5\" w:author=\"A\"><w:r><w:t>Added</w:t></w:r></w:ins></w:p>");
            WithConverter(MakeDocx(revised), c => plain = c.ValidateDocument(ref error));
            Assert.False(plain);
            Assert.Equal(ResourceManager.GetString("MSG_DISABLE_REV_CTRL"), error);
        }

        /// <summary>What the Tables checkpoint records for each table: a data table with one header row.</summary>
        internal static void VerifyTables(int headingRows = 1)
        {
            foreach (Microsoft.Office.Interop.Word.Table table in WordConverter.WDoc.Tables)
            {
                Microsoft.Office.Interop.Word.ObjectExtension.SetMetaAtt(table, System.Xml.enMetaTags.ntype, "1");
                Microsoft.Office.Interop.Word.ObjectExtension.SetMetaAtt(table, System.Xml.enMetaTags.nHdrRows, headingRows.ToString());
                Microsoft.Office.Interop.Word.ObjectExtension.SetMetaAtt(table, System.Xml.enMetaTags.nHdrCols, "0");
            }
        }

        /// <summary>
        /// The progress dialog the add-in runs the generation in: one task per job, each job ending its task
        /// (pd.End) through the dialog's window; the jobs are called here one after the other.
        /// </summary>
        internal static ProgressDialog Progress()
        {
            var pd = new ProgressDialog("PDF");
            foreach (string job in new[] { "Pre", "Tag", "PDF", "Post", "Done" })
                pd.AddTask(new TaskInfo(job, p => { }, pd));
            IntPtr handle = pd.Handle;
            return pd;
        }

        /// <summary>Initialize then TagDocument, as the add-in's generation does; returns the .tag file read back.</summary>
        internal static XmlDocument Tag(string docx, int headingRows = 1, Action verify = null)
        {
            XmlDocument tag = new XmlDocument();
            WithConverter(docx, c =>
            {
                c.Initialize();
                VerifyTables(headingRows);
                verify?.Invoke();
                using (var pd = Progress())
                    c.TagDocument(pd);
                Assert.True(File.Exists(Globals.TempDocName + ".tag"), string.Join("\n", Installation.Dialogs));
                tag.Load(Globals.TempDocName + ".tag");
            });
            Assert.True(Installation.Dialogs.Count == 0, string.Join("\n", Installation.Dialogs));
            return tag;
        }

        private static string Attr(XmlNode n, string name) { return n?.Attributes?[name]?.Value; }

        private static IEnumerable<string> Names(XmlNode parent) { return parent.ChildNodes.Cast<XmlNode>().Select(n => n.Name); }

        [Fact]
        public void TagDocumentWritesStructureInReadingOrder()
        {
            XmlDocument tag = Tag(MakeDocx(Sample()));
            XmlNode doc = tag.SelectSingleNode("/PAW/Structure/Document");
            Assert.Equal(new[] { "H1", "P", "H2", "Table", "L", "P", "P" }, Names(doc));
            Assert.Equal("Annual Report", Attr(doc.SelectSingleNode("H1"), "bookmark"));
            // Table rows and cells; list items with the nested list after the item's own text.
            Assert.Equal(new[] { "TR", "TR" }, Names(doc.SelectSingleNode("Table")));
            XmlNode firstBody = doc.SelectSingleNode("L/LI/LBody");
            Assert.Equal(new[] { "P", "L" }, Names(firstBody));
            Assert.Equal(2, doc.SelectNodes("L/LI").Count);
            // The text of each structure element is in the data, in reading order.
            XmlNode data = tag.SelectSingleNode("/PAW/Data");
            var spans = data.SelectNodes("Span[@dataType='text']").Cast<XmlNode>().Select(n => Attr(n, "text").Trim()).ToList();
            Assert.Equal(new[] { "Annual Report", "Intro text of the report.", "Details", "Name", "Value", "Alpha", "One",
                "First item", "Nested item", "Second item", "See", "Closing words." }, spans);
            Assert.Equal("Company logo", Attr(data.SelectSingleNode("Figure"), "XPalinAltText"));
            XmlNode link = tag.SelectSingleNode("/PAW/HyperLinks/Link");
            Assert.Equal("http://example.com/", Attr(link, "TargetURL"));
            Assert.Equal("our site", Attr(link, "text"));
            Assert.Equal("Link", Attr(data.SelectSingleNode("Link"), "pdftag"));
            XmlNode bookmark = tag.SelectSingleNode("/PAW/Bookmarks/bookmark");
            Assert.Equal("Closing", Attr(bookmark, "name"));
            Assert.Equal("Closing words.", Attr(bookmark, "text"));
        }

        [Fact]
        public void GeneratedPdfFollowsTheTagFileAndHoldsTheText()
        {
            string pdf = Path.Combine(Dir, Guid.NewGuid().ToString("N") + ".pdf");
            // A paragraph with an internal link inside its text, and one with a picture between words.
            string body = Sample().Replace(Bookmarked("Closing", "Closing words."), "<w:p><w:r><w:t xml:space=\"preserve\">Read </w:t></w:r><w:hyperlink w:anchor=\"Closing\">" +
                "<w:r><w:t>the closing words</w:t></w:r></w:hyperlink><w:r><w:t xml:space=\"preserve\"> for scores, or the </w:t></w:r><w:hyperlink r:id=\"rIdLink\">" +
                "<w:r><w:t>club site</w:t></w:r></w:hyperlink><w:r><w:t xml:space=\"preserve\"> today.</w:t></w:r></w:p>" +
                Picture("Logo").Replace("<w:p>", "<w:p><w:r><w:t xml:space=\"preserve\">Our logo </w:t></w:r>").Replace("</w:p>", "<w:r><w:t xml:space=\"preserve\"> is blue.</w:t></w:r></w:p>") +
                Bookmarked("Closing", "Closing words."));
            WithConverter(MakeDocx(body), c =>
            {
                c.Initialize();
                VerifyTables();
                using (var pd = Progress())
                {
                    c.PrePDFGeneration(pd);
                    c.TagDocument(pd);
                    // The add-in hands the pages' metafiles to the converter as files.
                    var pages = WordConverter.WWin.Panes[1].Pages;
                    var files = new List<string>();
                    for (int i = 1; i <= pages.Count; i++)
                    {
                        files.Add(Path.ChangeExtension(pdf, i + ".emf"));
                        File.WriteAllBytes(files.Last(), (byte[])((WordStandIn.WPage)pages[i]).EnhMetaFileBits);
                    }
                    c.ProcessEMFFiles(files.ToArray(), pdf, pd);
                    c.PostPDFGeneration(pd);
                }
            });
            Assert.True(Installation.Dialogs.Count == 0, string.Join("\n", Installation.Dialogs));

            var reader = new iTextSharp.text.pdf.PdfReader(pdf);
            var root = reader.Catalog.GetAsDict(iTextSharp.text.pdf.PdfName.Structtreeroot);
            Assert.NotNull(root);
            var tags = new List<string>();
            var elems = new List<iTextSharp.text.pdf.PdfDictionary>();
            Kids(root, tags, elems);
            // The structure tree follows the tag file: the document, its headings, table, list.
            Assert.Equal("Document", tags.First());
            Assert.Equal(new[] { "H1", "P", "H2", "Table" }, tags.Where(t => t == "H1" || t == "H2" || t == "Table" || t == "P").Take(4));
            Assert.Contains("TH", tags);
            Assert.Contains("LI", tags);
            // The picture is a Figure with its alternative text, in reading order after the list, before the paragraphs;
            // the link's text is a Link in its paragraph, with a link annotation to its address.
            Assert.Equal(new[] { "Figure", "P", "Link", "P", "Reference", "Link", "Link", "P", "Figure", "P" }, tags.Skip(tags.LastIndexOf("LBody") + 2));
            Assert.Equal("Company logo", elems[tags.IndexOf("Figure")].GetAsString(iTextSharp.text.pdf.PdfName.Alt).ToUnicodeString());
            Assert.Equal("http://example.com/", LinkUri(elems[tags.IndexOf("Link")]));
            // The internal link and the inline picture stand between their paragraph's words; the link goes to its bookmark.
            Assert.Equal("/GoTo", LinkUri(elems[tags.IndexOf("Reference") + 1]));
            string structure = StructureText(pdf);
            Assert.Matches(@"""Read""\|Reference \(inline\)\|Link \(inline\)\|""the closing words""\|Object \d+ 0\|"" for scores, or the""\|Link \(inline\)\|""club site""\|Object \d+ 0\|"" today\.""", structure);
            Assert.Contains("\"Our logo\"|Figure|\"\"|\" is blue.\"", structure);
            // The page's text is marked as the content of those elements; header and footer are artifacts.
            string content = System.Text.Encoding.ASCII.GetString(reader.GetPageContent(1));
            Assert.Matches(@"/H1 <</MCID \d+>> BDC", content);
            Assert.Matches(@"/P <</MCID \d+>> BDC", content);
            Assert.Contains("/Artifact", content);
            // The stand-in places characters on a fixed 6 pt grid, so the extracted text is compared without spaces.
            string text = string.Concat(EmfTests.Run("pdftotext", "-layout \"" + pdf + "\" -").Where(ch => !char.IsWhiteSpace(ch)));
            foreach (string words in new[] { "AnnualReport", "Introtextofthereport.", "Alpha", "Nesteditem", "Seeoursite", "Closingwords." })
                Assert.Contains(words, text);
        }

        /// <summary>The PDF's structure tree as pdfinfo prints it with its text, one trimmed line per entry, joined by "|".</summary>
        internal static string StructureText(string pdf)
        {
            return string.Join("|", EmfTests.Run("pdfinfo", "-struct-text \"" + pdf + "\"").Split('\n').Select(l => l.Trim()));
        }

        /// <summary>The action of the link annotation that the Link element's OBJR names.</summary>
        internal static iTextSharp.text.pdf.PdfDictionary LinkAction(iTextSharp.text.pdf.PdfDictionary link)
        {
            var objr = link.GetAsArray(iTextSharp.text.pdf.PdfName.K).ArrayList.OfType<iTextSharp.text.pdf.PdfDictionary>()
                .Single(d => new iTextSharp.text.pdf.PdfName("OBJR").Equals(d.GetAsName(iTextSharp.text.pdf.PdfName.TYPE)));
            var annot = (iTextSharp.text.pdf.PdfDictionary)iTextSharp.text.pdf.PdfReader.GetPdfObject(objr.Get(new iTextSharp.text.pdf.PdfName("Obj")));
            Assert.Equal(iTextSharp.text.pdf.PdfName.Link, annot.GetAsName(iTextSharp.text.pdf.PdfName.Subtype));
            return annot.GetAsDict(iTextSharp.text.pdf.PdfName.A);
        }

        /// <summary>The address of that action (else its type).</summary>
        internal static string LinkUri(iTextSharp.text.pdf.PdfDictionary link)
        {
            var action = LinkAction(link);
            return action.GetAsString(iTextSharp.text.pdf.PdfName.Uri)?.ToUnicodeString() ?? action.GetAsName(iTextSharp.text.pdf.PdfName.S).ToString();
        }

        private static void Kids(iTextSharp.text.pdf.PdfDictionary elem, List<string> into, List<iTextSharp.text.pdf.PdfDictionary> elems = null)
        {
            var k = iTextSharp.text.pdf.PdfReader.GetPdfObject(elem.Get(iTextSharp.text.pdf.PdfName.K));
            var list = k is iTextSharp.text.pdf.PdfArray a ? a.ArrayList.Select(iTextSharp.text.pdf.PdfReader.GetPdfObject).ToList() : new List<iTextSharp.text.pdf.PdfObject> { k };
            foreach (var d in list.OfType<iTextSharp.text.pdf.PdfDictionary>().Where(d => d.Get(iTextSharp.text.pdf.PdfName.S) != null))
            {
                into.Add(iTextSharp.text.pdf.PdfName.DecodeName(d.GetAsName(iTextSharp.text.pdf.PdfName.S).ToString()));
                elems?.Add(d);
                Kids(d, into, elems);
            }
        }

        [Fact]
        public void DocumentHashFollowsTheTextAndResetClearsVerificationData()
        {
            string path = MakeDocx(Sample());
            WithConverter(path, c =>
            {
                c.Initialize();
                string before = c.GetDocumentHash();
                Assert.False(c.DocumentChanged);
                // The same file with a longer introduction, opened again (the stand-in does not edit text).
                File.Copy(MakeDocx(Sample("A much longer introduction than before.")), path, true);
                c.OfficeApplicationObject = new WordStandIn.WordApplication(path);
                Assert.NotEqual(before, c.GetDocumentHash());
                Assert.True(c.DocumentChanged);
                Assert.False(c.DocumentChanged);

                VerifyTables();
                var table = WordConverter.WDoc.Tables[1];
                Assert.Equal("1", Microsoft.Office.Interop.Word.ObjectExtension.GetMetaAtt(table, System.Xml.enMetaTags.TableType));
                c.ResetVerificationData();
                Assert.Equal(0, WordConverter.MetaData.ChildNodes.Count);
                Assert.Null(Microsoft.Office.Interop.Word.ObjectExtension.GetMetaAtt(table, System.Xml.enMetaTags.TableType));
            });
        }

        [Fact]
        public void TaggingStoppedByAnUnverifiedTableTurnsWordsPaginationBackOn()
        {
            bool screenUpdating = false, pagination = false;
            WithConverter(MakeDocx(P("Intro") + Table(new[] { "Year", "Sales" }, new[] { "2024", "10" })), c =>
            {
                c.Initialize();
                using (var pd = Progress())
                    c.TagDocument(pd);
                screenUpdating = WordConverter.WordApp.ScreenUpdating;
                pagination = WordConverter.WordApp.Options.Pagination;
            });
            Assert.Contains(Installation.Dialogs, d => d.EndsWith("The document contains content that is not supported."));
            Assert.True(screenUpdating && pagination);
        }

        [Fact]
        public void TaggingRulesForHeadingsHeaderRowsListLevelsAndArtifacts()
        {
            XmlDocument tag = Tag(MakeDocx(P("Title", "Heading1") + P("Section", "Heading2") + P("Detail", "Heading3") +
                Table(new[] { "Year", "Sales" }, new[] { "Unit", "Euro" }, new[] { "2024", "10" }).Replace(Cell("2024"), Cell("2024").Replace("</w:tcPr>", "<w:shd w:val=\"clear\" w:color=\"auto\" w:fill=\"FF8000\"/></w:tcPr>")) +
                Item("One", 0) + Item("Two", 1) + Item("Three", 2) + Item("Four", 0)), headingRows: 2);
            XmlNode doc = tag.SelectSingleNode("/PAW/Structure/Document");
            // Heading styles give heading levels, each a bookmark of its text.
            Assert.Equal(new[] { "H1", "H2", "H3", "Table", "L" }, Names(doc));
            Assert.Equal("Detail", Attr(doc.SelectSingleNode("H3"), "bookmark"));
            // Two header rows: their cells are column headers; a data cell names the nearest header above it.
            XmlNodeList rows = doc.SelectNodes("Table/TR");
            Assert.Equal(new[] { "TH", "TH" }, Names(rows[0]));
            Assert.Equal(new[] { "TH", "TH" }, Names(rows[1]));
            Assert.Equal(new[] { "TD", "TD" }, Names(rows[2]));
            Assert.Equal("Column", Attr(rows[1].FirstChild, "CellHeaderScope"));
            Assert.Equal(Attr(rows[1].FirstChild, "CellID"), Attr(rows[2].FirstChild, "HeaderIDs"));
            Assert.Equal(Attr(rows[0].LastChild, "CellID"), Attr(rows[1].LastChild, "HeaderIDs"));
            // A shaded cell keeps its fill, as a BGR number (FF8000 -> 0080FF).
            Assert.Equal("33023", Attr(rows[2].FirstChild, "BackgroundColor"));
            // Three list levels, each nested list inside the item before it, after that item's text.
            XmlNode level1 = doc.SelectSingleNode("L/LI/LBody");
            Assert.Equal(new[] { "P", "L" }, Names(level1));
            Assert.Equal(new[] { "P", "L" }, Names(level1.SelectSingleNode("L/LI/LBody")));
            Assert.NotNull(level1.SelectSingleNode("L/LI/LBody/L/LI/LBody/P"));
            Assert.Equal(2, doc.SelectNodes("L/LI").Count);
            // Header and footer text is a page artifact, outside the structure.
            XmlNode header = tag.SelectSingleNode("/PAW/Data/Header"), footer = tag.SelectSingleNode("/PAW/Data/Footer");
            Assert.Equal("yes", Attr(header, "PageArtifact"));
            Assert.Equal("yes", Attr(footer, "PageArtifact"));
            Assert.Equal("Report header", Attr(header, "Content").Trim());
            Assert.Null(doc.SelectSingleNode(".//*[@type='wdPrimaryHeaderStory' or @type='wdPrimaryFooterStory']"));
        }

        [Fact]
        public void TaggingReadsHeaderPageLabelsTheTextLanguageAndType3HeaderCells()
        {
            // A Kannada document whose header holds a PAGE field, with a character style linked to a style it lacks.
            string docx = MakeDocx("<w:p><w:r><w:rPr><w:lang w:val=\"kn-IN\"/></w:rPr><w:t>Kannada text</w:t></w:r></w:p>" + Table(new[] { "Year", "Sales" }, new[] { "2024", "10" }),
                headerXml: "<w:p><w:fldSimple w:instr=\" PAGE \"><w:r><w:t>iv</w:t></w:r></w:fldSimple></w:p>",
                styles: "<w:style w:type=\"character\" w:styleId=\"NoteChar\"><w:name w:val=\"Note Char\"/><w:link w:val=\"Note\"/></w:style>");
            XmlDocument tag = Tag(docx, verify: () =>
            {
                // A type 3 table as the Tables checkpoint stores it: per-cell data, the header cells without a scope.
                var table = WordConverter.WDoc.Tables[1];
                Microsoft.Office.Interop.Word.ObjectExtension.SetMetaAtt(table, System.Xml.enMetaTags.ntype, "3");
                Microsoft.Office.Interop.Word.ObjectExtension.SetMetaAtt(table, System.Xml.enMetaTags.GenerateSpeakText, "yes");
                XmlNode meta = Microsoft.Office.Interop.Word.ObjectExtension.GetMetaData(table);
                foreach (int row in new[] { 1, 2 })
                    foreach (int col in new[] { 1, 2 })
                    {
                        XmlElement cell = meta.OwnerDocument.CreateElement("cell");
                        cell.SetAttribute("Row", row.ToString());
                        cell.SetAttribute("Col", col.ToString());
                        cell.SetAttribute("HeaderCell", row == 1 ? "yes" : "no");
                        meta.AppendChild(cell);
                    }
            });
            Assert.Equal("kn", Attr(tag.SelectSingleNode("/PAW/MetaData"), "language"));
            Assert.Equal("iv", Attr(tag.SelectSingleNode("/PAW/PageLabels/Section"), "PageLabel"));
            XmlNodeList rows = tag.SelectNodes("/PAW/Structure/Document/Table/TR");
            Assert.Equal(new[] { "TH", "TH" }, Names(rows[0]));
            Assert.NotNull(Attr(rows[0].FirstChild, "SpeakText"));
        }
    }
}
