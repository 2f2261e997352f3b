// Word stand-in (host program, not a Word rebuild): the application, its one window and one document, opened
// from a real .docx. Edits to the text (inserting text or XML, deleting) are not carried out and the file is never
// written; values set on objects (fonts, form fields, alt text, hyperlinks added) are kept in memory. Anything it
// cannot answer is left at a plain default.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using WRangeType = Microsoft.Office.Interop.Word.Range;

namespace WordStandIn
{
    /// <summary>The Word application object: Version "16.0", one window showing one document.</summary>
    public class WordApplication : Application
    {
        internal WDocument Doc;
        readonly List<Document> docs = new List<Document>();
        internal WSelection Sel;

        /// <summary>Starts the stand-in with the given .docx open in its window.</summary>
        public WordApplication(string docxPath)
        {
            Doc = new WDocument(this, Path.GetFullPath(docxPath));
            docs.Add(Doc);
            Sel = new WSelection(Doc.Whole());
            DocumentOpen?.Invoke(Doc);
        }

        internal void Closed(WDocument d) { docs.Remove(d); }
        internal bool BeforeClose(WDocument d) { bool cancel = false; DocumentBeforeClose?.Invoke(d, ref cancel); return !cancel; }
        internal bool BeforeSave(WDocument d) { bool asUI = false, cancel = false; DocumentBeforeSave?.Invoke(d, ref asUI, ref cancel); return !cancel; }

        public string Version => "16.0";
        public Document ActiveDocument => docs.FirstOrDefault();
        public Window ActiveWindow => docs.Count > 0 ? Doc.Window : null;
        public Documents Documents => new WDocuments(docs);
        public WdAlertLevel DisplayAlerts { get; set; } = WdAlertLevel.wdAlertsAll;
        public bool ScreenUpdating { get; set; } = true;
        public string StatusBar { get; set; } = "";
        public Selection Selection => Sel;
        public WordSystem System { get; } = new WSystem();
        public Options Options { get; } = new WOptions();
        /// <summary>
        /// Does nothing here; Word brings its window to the front.
        /// </summary>
        public void Activate() { }
        /// <summary>
        /// Always converts at 96 pixels per inch and ignores fVertical, where Word uses the
        /// screen's actual resolution in each direction; for example, 72 points gives 96 pixels.
        /// </summary>
        public float PointsToPixels(float Points, ref object fVertical) { return Points * 96f / 72f; }
        public event ApplicationEvents4_DocumentBeforeCloseEventHandler DocumentBeforeClose;
        public event ApplicationEvents4_DocumentBeforeSaveEventHandler DocumentBeforeSave;
        public event ApplicationEvents4_DocumentOpenEventHandler DocumentOpen;
    }

    public class WContentControls : Coll<ContentControl>, ContentControls { internal WContentControls() : base(new ContentControl[0]) { } }

    public class WDocuments : Coll<Document>, Documents
    {
        internal WDocuments(IEnumerable<Document> d) : base(d) { }
        /// <summary>
        /// A name that matches no document makes First throw InvalidOperationException here, where
        /// Word raises a COMException.
        /// </summary>
        public Document this[object Index] => Index is string s ? Items.First(d => d.Name == s || d.FullName == s) : base[Convert.ToInt32(Index)];
    }

    public class WOptions : Options { public bool Pagination { get; set; } = true; }
    public class WSystem : WordSystem { public WdCursorType Cursor { get; set; } = WdCursorType.wdCursorNormal; }
    public class WView : View { public WdViewType Type { get; set; } = WdViewType.wdPrintView; public bool Magnifier { get; set; } }

    public class WWindow : Window
    {
        readonly WDocument doc;
        readonly WPane pane;
        internal WWindow(WDocument d) { doc = d; pane = new WPane(d); }
        public Application Application => doc.App;
        public Document Document => doc;
        public Panes Panes => new WPanes(new[] { pane });
        public Pane ActivePane => pane;
        public View View { get; } = new WView();
        /// <summary>
        /// Empty here: nothing scrolls, where Word scrolls the window to show the object.
        /// </summary>
        public void ScrollIntoView(object obj, ref object Start) { }
    }

    public class WPanes : Coll<Pane>, Panes { internal WPanes(IEnumerable<Pane> p) : base(p) { } }

    public class WPane : Pane
    {
        readonly WDocument doc;
        internal WPane(WDocument d) { doc = d; }
        public Pages Pages => new WPages(doc.Layout.Pages.Select(p => (Page)new WPage(doc, p)));
    }

    public class WPages : Coll<Page>, Pages { internal WPages(IEnumerable<Page> p) : base(p) { } }

    public class WPage : Page
    {
        readonly WDocument doc; readonly PageM page;
        internal WPage(WDocument d, PageM p) { doc = d; page = p; }
        public int Left => 0;
        public int Top => 0;
        public int Width => (int)Math.Round(doc.M.PageW);
        public int Height => (int)Math.Round(doc.M.PageH);
        public Rectangles Rectangles => new WRectangles(page.Rects.Select(r => (Rectangle)new WRectangle(doc, r, page.Number)));
        public Breaks Breaks => new WBreaks(new Break[] { new WBreak(doc.R(page.Main.Story, page.Main.Start, page.Main.End)) });
        public dynamic EnhMetaFileBits => doc.Layout.Emf(page);
        public Application Application => doc.App;
    }

    public class WBreaks : Coll<Break>, Breaks { internal WBreaks(IEnumerable<Break> b) : base(b) { } }
    public class WBreak : Break { internal WBreak(WRangeType r) { Range = r; } public WRangeType Range { get; } }

    public class WRectangles : Coll<Rectangle>, Rectangles { internal WRectangles(IEnumerable<Rectangle> r) : base(r) { } }

    public class WRectangle : Rectangle
    {
        readonly WDocument doc; readonly RectM r; readonly int page;
        internal WRectangle(WDocument d, RectM rect, int pageNo) { doc = d; r = rect; page = pageNo; }
        public int Left => (int)Math.Round(r.Left);
        public int Top => (int)Math.Round(r.Top);
        public int Width => (int)Math.Round(r.Width);
        public int Height => (int)Math.Round(r.Height);
        public WRangeType Range => doc.R(r.Story, r.Start, r.End);
        public WdRectangleType RectangleType => r.Float != null ? WdRectangleType.wdShapeRectangle : WdRectangleType.wdTextRectangle;
        public Lines Lines => new WLines(r.Lines.Select(l => (Line)new WLine(doc, l, page)));
    }

    public class WLines : Coll<Line>, Lines { internal WLines(IEnumerable<Line> l) : base(l) { } }

    public class WLine : Line
    {
        readonly WDocument doc; readonly LineBox l; readonly int page;
        internal WLine(WDocument d, LineBox line, int pageNo) { doc = d; l = line; page = pageNo; }
        public int Left => (int)Math.Round(l.Left);
        public int Top => (int)Math.Round(l.Top);
        public int Width => (int)Math.Round(l.Width);
        public int Height => (int)Math.Round(l.Height);
        public WRangeType Range => doc.R(l.Story, l.Start, l.End);
        public WdLineType LineType => l.Row != null ? WdLineType.wdTableRow : WdLineType.wdTextLine;
        public Rectangles Rectangles => new WRectangles(l.Cells.Select(c => (Rectangle)new WRectangle(doc, c, page)));
    }

    /// <summary>The one document: stories read from the .docx and laid out in pages.</summary>
    public class WDocument : Document
    {
        internal readonly WordApplication App;
        internal readonly DocModel M;
        internal readonly Layout Layout;
        internal readonly FlatOpc Opc;
        internal readonly WWindow Window;
        readonly string fullName;

        internal WDocument(WordApplication app, string path)
        {
            App = app; fullName = path;
            M = new DocModel(path);
            Layout = new Layout(M);
            Opc = new FlatOpc(path);
            Window = new WWindow(this);
            TrackRevisions = M.TrackRevisions;
        }

        internal Story Main => M.Stories[WdStoryType.wdMainTextStory];
        internal WRange R(Story s, int start, int end) { return new WRange(this, s, start, end); }
        internal WRange Whole() { return R(Main, 0, Main.Length); }
        internal WStyle Style(string id) { return new WStyle(this, id ?? M.DefaultParaStyle); }

        // Word gives Windows paths; the converter takes a name with neither ':' nor '\\' for an unsaved
        // document. Run with MONO_IOMAP=all so these paths open.
        public string FullName => fullName.Replace('/', '\\');
        public string Name => System.IO.Path.GetFileName(fullName);
        public string Path => System.IO.Path.GetDirectoryName(fullName).Replace('/', '\\');
        public bool Saved { get; set; } = true;
        /// <summary>
        /// Unlike Word, this only raises DocumentBeforeSave, with SaveAsUI always false, and sets
        /// Saved unless a handler cancels.
        /// </summary>
        public void Save() { if (App.BeforeSave(this)) Saved = true; }
        /// <summary>
        /// SaveChanges, OriginalFormat and RouteDocument are ignored, so nothing is prompted for or
        /// saved. The document just leaves the list unless a DocumentBeforeClose handler cancels,
        /// after which ActiveDocument and ActiveWindow give null.
        /// </summary>
        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) { if (App.BeforeClose(this)) App.Closed(this); }
        public WRangeType Content => Whole();
        public WRangeType Range(ref object Start, ref object End)
        {
            int s = Start == null || Start == Type.Missing ? 0 : Convert.ToInt32(Start), e = End == null || End == Type.Missing ? Main.Length : Convert.ToInt32(End);
            return R(Main, s, e);
        }
        public Characters Characters => Whole().Characters;
        public Words Words => Whole().Words;
        public Paragraphs Paragraphs => Whole().Paragraphs;
        public Tables Tables => Whole().Tables;
        public Fields Fields => Whole().Fields;
        public FormFields FormFields => Whole().FormFields;
        // Content controls (w:sdt) are not read: the document has none.
        public ContentControls ContentControls => new WContentControls();
        public Hyperlinks Hyperlinks => Whole().Hyperlinks;
        /// <summary>
        /// Always empty here, whatever notes the .docx holds; Word lists the document's footnotes
        /// and endnotes.
        /// </summary>
        public Footnotes Footnotes => new WFootnotes(new Footnote[0]);
        public Endnotes Endnotes => new WEndnotes(new Endnote[0]);
        public Lists Lists => new WLists(Main.Paras.Where(p => p.List != null).GroupBy(p => p.List.NumId).Select(g => (List)new WList(this, Main, g.ToList())));
        public Shapes Shapes => new WShapes(Main.Floats.Select(f => (Shape)new WShape(this, Main, f)));
        public Sections Sections => Whole().Sections;
        public StoryRanges StoryRanges => new WStoryRanges(M.Stories.Values.Select(s => (WRangeType)R(s, 0, s.Length)));
        public TablesOfContents TablesOfContents => new WTablesOfContents(Tocs(false).Select(r => (TableOfContents)new WToc(r)));
        public TablesOfFigures TablesOfFigures => new WTablesOfFigures(Tocs(true).Select(r => (TableOfFigures)new WToc(r)));
        /// <summary>The results of the TOC fields; those built from captions (\c, \a) are tables of figures.</summary>
        IEnumerable<WRange> Tocs(bool figures) => Main.Fields.Where(f => f.Type == WdFieldType.wdFieldTOC && (f.Code.Contains("\\c") || f.Code.Contains("\\a")) == figures).Select(f => R(Main, f.Start, f.End));
        public Comments Comments => new WComments(M.Comments);
        public Revisions Revisions => new WRevisions(M.Revisions);
        public OMaths OMaths => new WOMaths(M.OMaths);
        public WdProtectionType ProtectionType => M.Protection;
        public bool TrackRevisions { get; set; }
        public bool TrackMoves { get; set; }
        public bool TrackFormatting { get; set; }
        public bool ShowRevisions { get; set; } = true;
        public bool EmbedTrueTypeFonts { get; set; }
        public bool SaveSubsetFonts { get; set; }
        public int ComputeStatistics(WdStatistic Statistic, ref object IncludeFootnotesAndEndnotes)
        {
            // IncludeFootnotesAndEndnotes is ignored and only the main story is counted, where
            // Word honours the flag.
            switch (Statistic)
            {
                case WdStatistic.wdStatisticPages: return Layout.Pages.Count;
                case WdStatistic.wdStatisticWords: return Main.Text.Split(new[] { ' ', '\r', '\a', '\t', '\v', '\f' }, StringSplitOptions.RemoveEmptyEntries).Length;
                case WdStatistic.wdStatisticLines: return Main.Lines.Count;
                case WdStatistic.wdStatisticParagraphs: return Main.Paras.Count(p => p.End - p.Start > 1);
                case WdStatistic.wdStatisticCharacters: return Main.Text.Count(c => c > ' ');
                default: return Main.Text.Count(c => c >= ' ');
            }
        }
        /// <summary>
        /// Empty here: the layout is built once when the document opens, where Word recomputes page
        /// breaks.
        /// </summary>
        public void Repaginate() { }
        public bool Undo(ref object Times) { return false; }
        public void UndoClear() { }
        public void UpdateSummaryProperties() { }
        public dynamic BuiltInDocumentProperties => new WProperties(M.Props);
        /// <summary>
        /// Empty body: unlike Word, no PDF or XPS file is written.
        /// </summary>
        public void ExportAsFixedFormat(string OutputFileName, WdExportFormat ExportFormat, bool OpenAfterExport, WdExportOptimizeFor OptimizeFor,
            WdExportRange Range, int From, int To, WdExportItem Item, bool IncludeDocProps, bool KeepIRM, WdExportCreateBookmarks CreateBookmarks,
            bool DocStructureTags, bool BitmapMissingFonts, bool UseISO19005_1, ref object FixedFormatExtClassPtr) { }
        public string WordOpenXML => Opc.Package(null, null);
        public Window ActiveWindow => Window;
        public Application Application => App;
        public Bookmarks Bookmarks => new WBookmarks(this, Main.Marks);
    }

    public class WProperties : DocumentProperties
    {
        readonly Dictionary<string, string> props;
        internal WProperties(Dictionary<string, string> p) { props = p; }
        public DocumentProperty this[object Index]
        {
            get
            {
                string key = Index is WdBuiltInProperty b ? (b == WdBuiltInProperty.wdPropertyLastAuthor ? "Last author" : b.ToString().Substring("wdProperty".Length)) : Convert.ToString(Index);
                return new WProperty(props, key);
            }
        }
    }

    public class WProperty : DocumentProperty
    {
        readonly Dictionary<string, string> props; readonly string key;
        internal WProperty(Dictionary<string, string> p, string k) { props = p; key = k; }
        public object Value { get { string v; return props.TryGetValue(key, out v) ? v ?? "" : ""; } set { props[key] = Convert.ToString(value); } }
    }

    public class WSelection : Selection
    {
        WRange r;
        internal WSelection(WRange range) { r = range; }
        internal void Set(WRange range) { r = (WRange)range.Duplicate; }
        public int End { get { return r.End; } set { r.End = value; } }
        /// <summary>What the selection covers (Selection.Range in Word).</summary>
        public Range Range => r;
        /// <summary>Puts the picture the selection holds on the clipboard (as Word copies a selected picture).</summary>
        public void Copy()
        {
            // Only a picture is copied. A selection with no picture leaves the clipboard
            // unchanged, where Word copies the selected text too.
            PicM pic = r.S.Pics.FirstOrDefault(p => p.Data != null && p.Start < Math.Max(r.End, r.Start + 1) && p.End > r.Start);
            if (pic != null)
                using (var image = System.Drawing.Image.FromStream(new System.IO.MemoryStream(pic.Data)))
                    System.Windows.Forms.Clipboard.SetImage(new System.Drawing.Bitmap(image));
        }
        public WRangeType GoTo(ref object What, ref object Which, ref object Count, ref object Name)
        {
            // What and Which are ignored: every call goes to a page, numbered by Count or a
            // numeric Name, else page 1. Word honours What, for bookmarks, lines, sections and so
            // on.
            int page = Count is int c ? c : Name != null && int.TryParse(Name.ToString(), out c) ? c : 1;
            var pm = r.Doc.Layout.Pages[Math.Max(0, Math.Min(page, r.Doc.Layout.Pages.Count) - 1)];
            r = r.Doc.R(pm.Main.Story, pm.Main.Start, pm.Main.Start);
            return r.Duplicate;
        }
        public Font Font => r.Font;
        public RangeInformation Information => r.Information;
        public dynamic get_Information(WdInformation Type) { return r.get_Information(Type); }
        public void Collapse(ref object Direction) { r.Collapse(ref Direction); }
    }

    /// <summary>A fixed list with Word's 1-based indexing.</summary>
    public class Coll<T> : IEnumerable
    {
        protected readonly List<T> Items;
        internal Coll(IEnumerable<T> items) { Items = items.ToList(); }
        public int Count => Items.Count;
        public T this[int Index]
        {
            get
            {
                if (Index < 1 || Index > Items.Count) throw new COMException("The requested member of the collection does not exist.");
                return Items[Index - 1];
            }
        }
        public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
    }
}
