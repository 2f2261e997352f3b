// Word stand-in (host program, not a Word rebuild): Range and the objects reached from it (paragraphs, runs'
// fonts, tables and cells, fields and form fields, hyperlinks, pictures, lists, sections), answered from the
// document model and the fixed-metric layout.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using WRangeType = Microsoft.Office.Interop.Word.Range;

namespace WordStandIn
{
    public class WRange : WRangeType
    {
        internal readonly WDocument Doc;
        internal readonly Story S;
        int start, end;
        internal string FixedText;   // a field code: text that is not part of the story

        internal WRange(WDocument d, Story s, int st, int en)
        {
            Doc = d; S = s;
            start = Math.Max(0, Math.Min(st, s.Length)); end = Math.Max(start, Math.Min(en, s.Length));
        }

        bool Overlaps(Span x) { return start == end ? x.Start <= start && start < x.End : x.Start < end && x.End > start; }
        bool Inside(Span x) { return x.Start >= start && x.End <= end; }
        ParaM FirstPara => S.Paras.FirstOrDefault(Overlaps) ?? S.Paras.Last();
        WRange Sub(int s, int e) { return new WRange(Doc, S, s, e); }

        public int Start { get { return start; } set { start = Math.Max(0, Math.Min(value, S.Length)); if (end < start) end = start; } }
        public int End { get { return end; } set { end = Math.Max(0, Math.Min(value, S.Length)); if (start > end) start = end; } }
        /// <summary>
        /// Setting Text does nothing in this stub, while Word replaces the range's text with the
        /// new string.
        /// </summary>
        public string Text { get { return FixedText ?? S.Text.Substring(start, end - start); } set { } }
        public WdStoryType StoryType => S.Type;
        public RangeInformation Information => new WInformation(this);
        public dynamic get_Information(WdInformation Type) { return Info(Type); }
        public dynamic this[WdInformation Type] => Info(Type);

        internal object Info(WdInformation type)
        {
            int pos = type == WdInformation.wdActiveEndPageNumber || type == WdInformation.wdActiveEndAdjustedPageNumber ? Math.Max(start, end - 1) : start;
            var line = LineAt(pos);
            float x = line == null ? Doc.M.MLeft : (pos < S.CharX.Length && S.CharLine[pos] != null ? S.CharX[pos] : line.Left + line.Width);
            // Here wdActiveEndAdjustedPageNumber gives the same page as wdActiveEndPageNumber,
            // without Word's allowance for a changed starting page number.
            // wdActiveEndSectionNumber is always 1. Any type not listed answers -1, where Word
            // works out a value for it.
            switch (type)
            {
                case WdInformation.wdActiveEndPageNumber:
                case WdInformation.wdActiveEndAdjustedPageNumber: return line?.Page ?? 1;
                case WdInformation.wdActiveEndSectionNumber: return 1;
                case WdInformation.wdNumberOfPagesInDocument: return Doc.Layout.Pages.Count;
                case WdInformation.wdHorizontalPositionRelativeToPage: return x;
                case WdInformation.wdVerticalPositionRelativeToPage: return line?.Top ?? Doc.M.MTop;
                case WdInformation.wdHorizontalPositionRelativeToTextBoundary: return x - Doc.M.MLeft;
                case WdInformation.wdVerticalPositionRelativeToTextBoundary: return (line?.Top ?? Doc.M.MTop) - Doc.M.MTop;
                case WdInformation.wdFirstCharacterColumnNumber: return line == null ? 1 : pos - line.Start + 1;
                case WdInformation.wdFirstCharacterLineNumber: return line == null ? 1 : S.Lines.Where(l => l.Page == line.Page && l.Top <= line.Top).Count();
                case WdInformation.wdWithInTable: return S.Tables.Any(Overlaps);
                default: return -1;
            }
        }

        LineBox LineAt(int pos)
        {
            if (S.CharLine == null) return null;
            for (int i = Math.Min(pos, S.Length - 1); i >= 0; i--) if (S.CharLine[i] != null) return S.CharLine[i];
            return null;
        }

        public Characters Characters => new WCharacters(this);
        public Words Words => new WWords(Split(@"\w+[ ]*|[^\w\s][ ]*|\s"));
        public Sentences Sentences => new WSentences(Split(@"[^.!?\r\a]*[.!?]+[ ]*|[^.!?\r\a]+[\r\a]?|[\r\a]"));
        IEnumerable<WRangeType> Split(string pattern)
        {
            foreach (Match m in Regex.Matches(Text, pattern)) if (m.Length > 0) yield return Sub(start + m.Index, start + m.Index + m.Length);
        }
        public Paragraphs Paragraphs => new WParagraphs(S.Paras.Where(Overlaps).Select(p => (Paragraph)new WParagraph(Doc, S, p)));
        public Tables Tables => new WTables(S.Tables.Where(t => t.Parent == null && Overlaps(t)).Select(t => (Table)new WTable(Doc, S, t)));
        public Cells Cells => new WCells(S.Tables.SelectMany(t => t.Rows).SelectMany(r => r.Cells).Where(Overlaps).Select(c => (Cell)new WCell(Doc, S, c)));
        public Fields Fields => new WFields(S.Fields.Where(f => start == end ? Overlaps(f) : Inside(f)).Select(f => (Field)new WField(Doc, S, f)));
        public FormFields FormFields => new WFormFields(S.Fields.Where(f => f.Form != null && (start == end ? Overlaps(f) : Inside(f))).Select(f => (FormField)new WFormField(Doc, S, f)));
        public Hyperlinks Hyperlinks => new WHyperlinks(Doc, S, S.Links.Where(l => start == end ? Overlaps(l) : Inside(l)).Select(l => (Hyperlink)new WHyperlink(Doc, S, l)));
        public InlineShapes InlineShapes => new WInlineShapes(S.Pics.Where(Inside).Select(p => (InlineShape)new WInlineShape(Doc, S, p)));
        public ShapeRange ShapeRange => new WShapeRange(S.Floats.Where(f => f.Start >= start && (f.Start < end || f.Start == start)).Select(f => (Shape)new WShape(Doc, S, f)));
        /// <summary>
        /// Footnotes, Endnotes and Frames are always empty collections here, whatever the range
        /// holds, while Word returns the ones in the range.
        /// </summary>
        public Footnotes Footnotes => new WFootnotes(new Footnote[0]);
        public Endnotes Endnotes => new WEndnotes(new Endnote[0]);
        public FootnoteOptions FootnoteOptions { get; } = new WNoteOptions(WdNoteNumberStyle.wdNoteNumberStyleArabic);
        public EndnoteOptions EndnoteOptions { get; } = new WNoteOptions(WdNoteNumberStyle.wdNoteNumberStyleLowercaseRoman);
        public Frames Frames => new WFrames(new Frame[0]);
        /// <summary>
        /// There is always exactly one section, covering the whole document, and its headers and
        /// footers come from the document's stories. Word lists each section the range touches.
        /// </summary>
        public Sections Sections => new WSections(new Section[] { new WSection(Doc) });
        public ListParagraphs ListParagraphs => new WListParagraphs(S.Paras.Where(p => p.List != null && Overlaps(p)).Select(p => (Paragraph)new WParagraph(Doc, S, p)));
        public ListFormat ListFormat => new WListFormat(Doc, S, FirstPara);
        public Font Font
        {
            get
            {
                var runs = S.Runs.Where(Overlaps).Select(r => r.F).ToList();
                if (runs.Count == 0) runs.Add(S.Runs.FirstOrDefault(x => x.Start >= start)?.F ?? new RunFmt());
                return new WFont(runs);
            }
            set { }
        }
        /// <summary>
        /// This setter ignores its value, as the Font setter above does, while Word applies the
        /// given formatting to the range.
        /// </summary>
        public ParagraphFormat ParagraphFormat { get { return new WParagraphFormat(FirstPara); } set { } }
        public dynamic get_Style() { return Doc.Style(FirstPara.StyleId); }
        public dynamic CharacterStyle => Doc.Style((S.Runs.FirstOrDefault(Overlaps)?.F.StyleId) ?? "DefaultParagraphFont");
        public dynamic ParagraphStyle => Doc.Style(FirstPara.StyleId);
        public WdColorIndex HighlightColorIndex
        {
            // The getter reads only the first overlapping run, and LanguageID below does the same.
            // Word answers wdUndefined when the runs in the range differ.
            get { return S.Runs.FirstOrDefault(Overlaps)?.F.Highlight ?? WdColorIndex.wdNoHighlight; }
            set { foreach (var r in S.Runs.Where(Overlaps)) r.F.Highlight = value; }
        }
        public WdLanguageID LanguageID
        {
            get { return (WdLanguageID)(S.Runs.FirstOrDefault(Overlaps)?.F.Lang ?? (int)WdLanguageID.wdEnglishUS); }
            set { foreach (var r in S.Runs.Where(Overlaps)) r.F.Lang = (int)value; }
        }
        /// <summary>
        /// Each call copies the margins and page size into a new object, so values set on it never
        /// reach the document. In Word, setting them changes the page setup.
        /// </summary>
        public PageSetup PageSetup => new WPageSetup(Doc.M);
        WFind find;
        public Find Find => find ?? (find = new WFind(this));
        public WRangeType Duplicate => new WRange(Doc, S, start, end) { FixedText = FixedText };
        public Document Document => Doc;
        public Application Application => Doc.App;
        public WRangeType NextStoryRange => null;
        public int PreviousBookmarkID
        {
            get { int n = 0; for (int i = 0; i < S.Marks.Count; i++) if (S.Marks[i].Start <= start) n = i + 1; return n; }
        }
        /// <summary>
        /// This Shading object belongs to this wrapper alone and starts from defaults. What is set
        /// on it is not stored in the document, while Word would shade the range.
        /// </summary>
        public Shading Shading { get; } = new WShading();
        public string WordOpenXML => Doc.Opc.Package(new HashSet<int>(S.Blocks.OfType<Span>().Where(Overlaps).Select(b => b is ParaM p ? p.BodyIndex : ((TableM)b).BodyIndex)), S.PartName);
        /// <summary>
        /// MoveStart and MoveEnd ignore the unit and always move by characters, while Word moves by
        /// the unit given, such as words or paragraphs.
        /// </summary>
        public int MoveStart(ref object unit, ref object count) { int n = Convert.ToInt32(count ?? 1); int old = start; Start = start + n; return start - old; }
        public int MoveEnd(ref object unit, ref object count) { int n = Convert.ToInt32(count ?? 1); int old = end; End = end + n; return end - old; }
        public bool InRange(WRangeType Range) { return Range.StoryType == S.Type && start >= Range.Start && end <= Range.End; }
        public void SetRange(int Start, int End) { start = Math.Max(0, Math.Min(Start, S.Length)); end = Math.Max(start, Math.Min(End, S.Length)); }
        public void Collapse(ref object Direction)
        {
            if (Direction != null && Direction != Type.Missing && Convert.ToInt32(Direction) == (int)WdCollapseDirection.wdCollapseEnd) start = end; else end = start;
        }
        public void Select() { Doc.App.Sel.Set(this); }
        /// <summary>
        /// Delete removes nothing and returns 0, while Word deletes the range or the given units
        /// and returns how many it deleted. InsertBefore and InsertXML below are empty too, where
        /// Word inserts the text or the XML.
        /// </summary>
        public int Delete(ref object Unit, ref object Count) { return 0; }
        public void InsertBefore(string Text) { }
        public void InsertXML(string XML, ref object Transform) { }
    }

    public class WInformation : RangeInformation
    {
        readonly WRange r;
        internal WInformation(WRange range) { r = range; }
        public dynamic this[WdInformation Type] => r.Info(Type);
    }

    // Built on demand: a range's characters are one-character ranges over its positions.
    public class WCharacters : Characters
    {
        readonly WRange r;
        internal WCharacters(WRange range) { r = range; }
        public int Count => r.End - r.Start;
        public WRangeType First => Count > 0 ? this[1] : null;
        public WRangeType Last => Count > 0 ? this[Count] : null;
        public WRangeType this[int Index]
        {
            get
            {
                if (Index < 1 || Index > Count) throw new System.Runtime.InteropServices.COMException("The requested member of the collection does not exist.");
                return new WRange(r.Doc, r.S, r.Start + Index - 1, r.Start + Index);
            }
        }
        public System.Collections.IEnumerator GetEnumerator() { for (int i = 1; i <= Count; i++) yield return this[i]; }
    }
    public class WWords : Coll<WRangeType>, Words { internal WWords(IEnumerable<WRangeType> c) : base(c) { } }
    public class WSentences : Coll<WRangeType>, Sentences { internal WSentences(IEnumerable<WRangeType> c) : base(c) { } public WRangeType First => Items.FirstOrDefault(); }
    public class WParagraphs : Coll<Paragraph>, Paragraphs { internal WParagraphs(IEnumerable<Paragraph> c) : base(c) { } }
    public class WListParagraphs : Coll<Paragraph>, ListParagraphs { internal WListParagraphs(IEnumerable<Paragraph> c) : base(c) { } }

    public class WParagraph : Paragraph
    {
        readonly WDocument doc; readonly Story s; readonly ParaM p;
        internal WParagraph(WDocument d, Story st, ParaM para) { doc = d; s = st; p = para; }
        public WRangeType Range => doc.R(s, p.Start, p.End);
        public ParagraphFormat Format { get { return new WParagraphFormat(p); } set { } }
        public dynamic get_Style() { return doc.Style(p.StyleId); }
        public float FirstLineIndent { get { return p.First; } set { p.First = value; } }
        public float LeftIndent { get { return p.Left; } set { p.Left = value; } }
        public float RightIndent { get { return p.Right; } set { p.Right = value; } }
        public float SpaceBefore { get { return p.Before; } set { p.Before = value; } }
        public WdReadingOrder ReadingOrder { get { return p.Rtl ? WdReadingOrder.wdReadingOrderRtl : WdReadingOrder.wdReadingOrderLtr; } set { p.Rtl = value == WdReadingOrder.wdReadingOrderRtl; } }
    }

    public class WParagraphFormat : ParagraphFormat
    {
        readonly ParaM p;
        internal WParagraphFormat(ParaM para) { p = para; }
        public WdParagraphAlignment Alignment { get { return p.Align; } set { p.Align = value; } }
        public float FirstLineIndent { get { return p.First; } set { p.First = value; } }
        public float SpaceBefore { get { return p.Before; } set { p.Before = value; } }
        public float SpaceAfter { get { return p.After; } set { p.After = value; } }
    }

    // Reads the first run of the range; a value set goes to every run of it.
    public class WFont : Font
    {
        readonly List<RunFmt> runs;
        RunFmt f => runs[0];
        internal WFont(List<RunFmt> fmts) { runs = fmts; }
        /// <summary>
        /// Name, Size, Bold and Italic read only the first run. Word answers an empty name or
        /// wdUndefined when the runs differ.
        /// </summary>
        public string Name { get { return f.Name; } set { runs.ForEach(r => r.Name = value); } }
        public float Size { get { return f.Size; } set { runs.ForEach(r => r.Size = value); } }
        public int Bold { get { return f.Bold ? -1 : 0; } set { runs.ForEach(r => r.Bold = value != 0); } }
        public int Italic { get { return f.Italic ? -1 : 0; } set { runs.ForEach(r => r.Italic = value != 0); } }
        // A range whose runs differ in colour answers wdUndefined, as Word does.
        public WdColor Color { get { return runs.Select(r => r.Color).Distinct().Count() > 1 ? (WdColor)WdConstants.wdUndefined : (WdColor)f.Color; } set { runs.ForEach(r => r.Color = (int)value); } }
        /// <summary>
        /// UnderlineColor, DiacriticColor, Ligatures and Shading live only on this wrapper and are
        /// never written to the runs. A value set on them is lost, while Word applies it to the
        /// text.
        /// </summary>
        public WdColor UnderlineColor { get; set; } = WdColor.wdColorAutomatic;
        public WdColor DiacriticColor { get; set; } = WdColor.wdColorAutomatic;
        public Shading Shading { get; } = new WShading();
        public WdLigatures Ligatures { get; set; }
    }

    public class WShading : Shading
    {
        public WdColor BackgroundPatternColor { get; set; } = WdColor.wdColorAutomatic;
        public WdColorIndex BackgroundPatternColorIndex { get; set; } = WdColorIndex.wdAuto;
        public WdColor ForegroundPatternColor { get; set; } = WdColor.wdColorAutomatic;
        public WdTextureIndex Texture { get; set; }
    }

    public class WStyle : Style
    {
        readonly WDocument doc; readonly string id;
        internal WStyle(WDocument d, string styleId) { doc = d; id = styleId; }
        public string NameLocal { get { string n; return doc.M.StyleNames.TryGetValue(id, out n) ? n : id; } }
        public dynamic BaseStyle { get { string b; return doc.M.BasedOn.TryGetValue(id, out b) ? doc.Style(b) : null; } }
        dynamic _StyleBase.get_BaseStyle() { return BaseStyle; }
        public override string ToString() { return NameLocal; }
    }

    public class WTables : Coll<Table>, Tables { internal WTables(IEnumerable<Table> c) : base(c) { } }
    public class WRows : Coll<Row>, Rows { internal WRows(IEnumerable<Row> r) : base(r) { } }
    public class WRow : Row
    {
        readonly WDocument doc; readonly Story s; readonly RowM r; readonly int index;
        internal WRow(WDocument d, Story st, RowM row, int i) { doc = d; s = st; r = row; index = i; }
        public Cells Cells => new WCells(r.Cells.Select(c => (Cell)new WCell(doc, s, c)));
        public int Index => index;
    }
    public class WColumns : Coll<int>, Columns { internal WColumns(int n) : base(Enumerable.Range(1, n)) { } }
    public class WCells : Coll<Cell>, Cells { internal WCells(IEnumerable<Cell> c) : base(c) { } }

    public class WTable : Table
    {
        readonly WDocument doc; readonly Story s; readonly TableM t;
        internal WTable(WDocument d, Story st, TableM table) { doc = d; s = st; t = table; }
        public string ID { get { return t.Id; } set { t.Id = value ?? ""; } }
        public WRangeType Range => doc.R(s, t.Start, t.End);
        public Application Application => doc.App;
        public void Select() { ((WRange)Range).Select(); }
        public Shading Shading { get; } = new WShading();
        /// <summary>
        /// Shading and Borders are per-wrapper defaults that the document does not keep, while Word
        /// formats the table itself.
        /// </summary>
        public Borders Borders { get; set; } = new WBorders();
        public Rows Rows => new WRows(t.Rows.Select((r, i) => (Row)new WRow(doc, s, r, i + 1)));
        public Columns Columns => new WColumns(t.Cols);
        public Tables Tables => new WTables(s.Tables.Where(x => x.Parent != null && x.Parent.Table == t).Select(x => (Table)new WTable(doc, s, x)));
    }

    public class WCell : Cell
    {
        readonly WDocument doc; readonly Story s; readonly CellM c;
        /// <summary>
        /// Width and PreferredWidth are worked out once, here. A cell with no stored width gets an
        /// equal share of the text width: a 612 pt page with 72 pt margins and 3 columns gives (612
        /// - 72 - 72) / 3 = 156 pt. Setting these or the paddings does not resize the cell as it
        /// would in Word.
        /// </summary>
        internal WCell(WDocument d, Story st, CellM cell) { doc = d; s = st; c = cell; Width = PreferredWidth = c.Width > 0 ? c.Width : (d.M.PageW - d.M.MLeft - d.M.MRight) / Math.Max(1, c.Table.Cols); }
        public WRangeType Range => doc.R(s, c.Start, c.End);
        public int RowIndex => c.Row;
        public int ColumnIndex => c.Col;
        public float Width { get; set; }
        public float PreferredWidth { get; set; }
        public float TopPadding { get; set; }
        public float BottomPadding { get; set; }
        public WdCellVerticalAlignment VerticalAlignment { get; set; }
        public Tables Tables => new WTables(s.Tables.Where(x => x.Parent == c).Select(x => (Table)new WTable(doc, s, x)));
    }

    /// <summary>
    /// Update recalculates nothing and returns 0, which is the value Word returns only after every
    /// field has updated without error.
    /// </summary>
    public class WFields : Coll<Field>, Fields { internal WFields(IEnumerable<Field> c) : base(c) { } public int Update() { return 0; } }

    public class WField : Field
    {
        readonly WDocument doc; readonly Story s; readonly FieldM f;
        internal WField(WDocument d, Story st, FieldM field) { doc = d; s = st; f = field; }
        public WdFieldType Type => f.Type;
        /// <summary>
        /// The Code and Result setters ignore their value, while Word rewrites the field code or
        /// the result text.
        /// </summary>
        public WRangeType Code { get { return new WRange(doc, s, f.Start, f.Start) { FixedText = f.Code }; } set { } }
        public WRangeType Result { get { return doc.R(s, f.Start, f.End); } set { } }
        public bool Locked { get { return f.Locked; } set { f.Locked = value; } }
        public InlineShape InlineShape => null;
        public OLEFormat OLEFormat => null;
        public void Select() { ((WRange)Result).Select(); }
    }

    public class WFormFields : Coll<FormField>, FormFields
    {
        internal WFormFields(IEnumerable<FormField> c) : base(c) { }
        public FormField this[object Index] => Index is string n ? Items.First(f => f.Name == n) : base[Convert.ToInt32(Index)];
    }

    public class WFormField : FormField
    {
        readonly WDocument doc; readonly Story s; readonly FieldM f;
        internal WFormField(WDocument d, Story st, FieldM field) { doc = d; s = st; f = field; }
        public string Name { get { return f.Form.Name; } set { f.Form.Name = value; } }
        public WdFieldType Type => f.Type;
        public WRangeType Range => doc.R(s, f.Start, f.End);
        public string HelpText { get { return f.Form.Help; } set { f.Form.Help = value; } }
        public string StatusText { get { return f.Form.Status; } set { f.Form.Status = value; } }
        public CheckBox CheckBox => new WCheckBox(f.Form);
        public TextInput TextInput => new WTextInput(f.Form);
        public DropDown DropDown => new WDropDown(f.Form);
        public bool Enabled { get; set; } = true;
        public void Select() { ((WRange)Range).Select(); }
    }

    public class WCheckBox : CheckBox
    {
        readonly FormM f;
        internal WCheckBox(FormM form) { f = form; }
        public bool Value { get { return f.Checked; } set { f.Checked = value; } }
        public bool Default { get { return f.CheckDefault; } set { f.CheckDefault = value; } }
        public float Size { get { return f.Size; } set { f.Size = value; } }
    }

    public class WTextInput : TextInput
    {
        readonly FormM f;
        internal WTextInput(FormM form) { f = form; }
        public string Default { get { return f.Default; } set { f.Default = value; } }
        public int Width { get { return f.Width; } set { f.Width = value; } }
    }

    public class WDropDown : DropDown
    {
        readonly FormM f;
        internal WDropDown(FormM form) { f = form; }
        public ListEntries ListEntries => new WListEntries(f.Entries.Select(e => (ListEntry)new WListEntry { Name = e }));
    }
    public class WListEntries : Coll<ListEntry>, ListEntries { internal WListEntries(IEnumerable<ListEntry> c) : base(c) { } }
    public class WListEntry : ListEntry { public string Name { get; set; } }

    public class WHyperlinks : Coll<Hyperlink>, Hyperlinks
    {
        readonly WDocument doc; readonly Story s;
        internal WHyperlinks(WDocument d, Story st, IEnumerable<Hyperlink> c) : base(c) { doc = d; s = st; }
        public Hyperlink Add(object Anchor, ref object Address, ref object SubAddress, ref object ScreenTip, ref object TextToDisplay, ref object Target)
        {
            var r = (WRange)Anchor;
            // TextToDisplay and Target are ignored. Word, when TextToDisplay is given, replaces
            // the anchor's text with it.
            var l = new LinkM { Start = r.Start, End = r.End, Address = Str(Address), Sub = Str(SubAddress), Tip = Str(ScreenTip) };
            s.Links.Add(l);
            return new WHyperlink(doc, s, l);
        }
        static string Str(object o) { return o == null || o == Type.Missing ? "" : o.ToString(); }
    }

    public class WHyperlink : Hyperlink
    {
        readonly WDocument doc; readonly Story s; readonly LinkM l;
        internal WHyperlink(WDocument d, Story st, LinkM link) { doc = d; s = st; l = link; }
        public string Name => l.Address != "" ? l.Address + (l.Sub != "" ? "#" + l.Sub : "") : l.Sub;
        public string Address { get { return l.Address; } set { l.Address = value ?? ""; } }
        public string SubAddress { get { return l.Sub; } set { l.Sub = value ?? ""; } }
        public string ScreenTip { get { return l.Tip; } set { l.Tip = value ?? ""; } }
        /// <summary>
        /// Setting TextToDisplay does nothing here, while Word changes the text the link shows.
        /// </summary>
        public string TextToDisplay { get { return s.Text.Substring(l.Start, l.End - l.Start); } set { } }
        public WRangeType Range => doc.R(s, l.Start, l.End);
        public MsoHyperlinkType Type => MsoHyperlinkType.msoHyperlinkRange;
        public Shape Shape => null;
    }

    public class WBookmarks : Coll<Bookmark>, Bookmarks
    {
        internal WBookmarks(WDocument d, IEnumerable<MarkM> m) : base(m.Select(x => (Bookmark)new WBookmark(d, x))) { }
        public Bookmark this[object Index] => Index is string n ? Items.First(b => string.Equals(b.Name, n, StringComparison.OrdinalIgnoreCase)) : base[Convert.ToInt32(Index)];
        public bool Exists(string Name) { return Items.Any(b => string.Equals(b.Name, Name, StringComparison.OrdinalIgnoreCase)); }
    }

    public class WBookmark : Bookmark
    {
        readonly WDocument doc; readonly MarkM m;
        internal WBookmark(WDocument d, MarkM mark) { doc = d; m = mark; }
        public string Name => m.Name;
        /// <summary>
        /// The range is always taken in the main story, while Word gives the range in whatever
        /// story holds the bookmark.
        /// </summary>
        public WRangeType Range => doc.R(doc.Main, m.Start, m.End);
    }

    public class WInlineShapes : Coll<InlineShape>, InlineShapes { internal WInlineShapes(IEnumerable<InlineShape> c) : base(c) { } }

    public class WInlineShape : InlineShape
    {
        readonly WDocument doc; readonly Story s; readonly PicM p;
        internal WInlineShape(WDocument d, Story st, PicM pic) { doc = d; s = st; p = pic; }
        public WRangeType Range => doc.R(s, p.Start, p.End);
        /// <summary>
        /// Every inline shape reports the picture type here, while Word reports the shape's actual
        /// kind.
        /// </summary>
        public WdInlineShapeType Type => WdInlineShapeType.wdInlineShapePicture;
        public string AlternativeText { get { return p.Alt; } set { p.Alt = value ?? ""; } }
        public int AnchorID => 0;
        public int EditID => 0;
        public float Width { get { return p.W; } set { p.W = value; } }
        public float Height { get { return p.H; } set { p.H = value; } }
        public Borders Borders { get; set; } = new WBorders();
        public Field Field => null;
        public TextEffectFormat TextEffect { get; set; } = new WTextEffect();
        public Application Application => doc.App;
        public void Select() { ((WRange)Range).Select(); }
    }

    public class WTextEffect : TextEffectFormat { public MsoPresetTextEffect PresetTextEffect { get; set; } = MsoPresetTextEffect.msoTextEffectMixed; }

    public class WBorders : Coll<int>, Borders
    {
        internal WBorders() : base(new int[0]) { }
        public WdLineWidth OutsideLineWidth { get; set; } = WdLineWidth.wdLineWidth050pt;
        public WdColor InsideColor { get; set; } = WdColor.wdColorAutomatic;
        public WdColor OutsideColor { get; set; } = WdColor.wdColorAutomatic;
    }

    public class WShapes : Coll<Shape>, Shapes { internal WShapes(IEnumerable<Shape> c) : base(c) { } public Shape this[object Index] => base[Convert.ToInt32(Index)]; }

    public class WFootnotes : Coll<Footnote>, Footnotes { internal WFootnotes(IEnumerable<Footnote> c) : base(c) { } }
    public class WEndnotes : Coll<Endnote>, Endnotes { internal WEndnotes(IEnumerable<Endnote> c) : base(c) { } }
    public class WFrames : Coll<Frame>, Frames { internal WFrames(IEnumerable<Frame> c) : base(c) { } }

    public class WNoteOptions : FootnoteOptions, EndnoteOptions
    {
        internal WNoteOptions(WdNoteNumberStyle style) { NumberStyle = style; }
        public WdNoteNumberStyle NumberStyle { get; set; }
        public int StartingNumber { get; set; } = 1;
    }

    public class WSections : Coll<Section>, Sections { internal WSections(IEnumerable<Section> c) : base(c) { } }

    public class WSection : Section
    {
        readonly WDocument doc;
        internal WSection(WDocument d) { doc = d; }
        public WRangeType Range => doc.Whole();
        public HeadersFooters Headers => new WHeadersFooters(doc, true);
        public HeadersFooters Footers => new WHeadersFooters(doc, false);
        public PageSetup PageSetup { get { return new WPageSetup(doc.M); } set { } }
    }

    public class WHeadersFooters : Coll<HeaderFooter>, HeadersFooters
    {
        readonly WDocument doc; readonly bool header;
        internal WHeadersFooters(WDocument d, bool isHeader) : base(new HeaderFooter[0]) { doc = d; header = isHeader; }
        public new int Count => 3;
        public HeaderFooter this[WdHeaderFooterIndex Index]
        {
            get
            {
                var type = header ? (Index == WdHeaderFooterIndex.wdHeaderFooterFirstPage ? WdStoryType.wdFirstPageHeaderStory : Index == WdHeaderFooterIndex.wdHeaderFooterEvenPages ? WdStoryType.wdEvenPagesHeaderStory : WdStoryType.wdPrimaryHeaderStory)
                                  : (Index == WdHeaderFooterIndex.wdHeaderFooterFirstPage ? WdStoryType.wdFirstPageFooterStory : Index == WdHeaderFooterIndex.wdHeaderFooterEvenPages ? WdStoryType.wdEvenPagesFooterStory : WdStoryType.wdPrimaryFooterStory);
                Story s;
                if (!doc.M.Stories.TryGetValue(type, out s)) s = new Story { Type = type, Text = "\r", Paras = { new ParaM { Start = 0, End = 1, StyleId = doc.M.DefaultParaStyle } } };
                return new WHeaderFooter(doc.R(s, 0, s.Length));
            }
        }
    }

    public class WHeaderFooter : HeaderFooter { internal WHeaderFooter(WRangeType r) { Range = r; } public WRangeType Range { get; } }

    public class WPageSetup : PageSetup
    {
        internal WPageSetup(DocModel m) { TopMargin = m.MTop; BottomMargin = m.MBottom; LeftMargin = m.MLeft; RightMargin = m.MRight; PageWidth = m.PageW; PageHeight = m.PageH; }
        public float TopMargin { get; set; }
        public float BottomMargin { get; set; }
        public float LeftMargin { get; set; }
        public float RightMargin { get; set; }
        public float PageWidth { get; set; }
        public float PageHeight { get; set; }
        public TextColumns TextColumns { get; set; } = new WTextColumns();
        public LineNumbering LineNumbering { get; set; } = new WLineNumbering();
    }

    public class WLineNumbering : LineNumbering { public int Active { get; set; } }
    /// <summary>
    /// This collection is always empty, while Word's TextColumns always holds at least one column.
    /// </summary>
    public class WTextColumns : Coll<TextColumn>, TextColumns { internal WTextColumns() : base(new TextColumn[0]) { } }

    public class WListFormat : ListFormat
    {
        readonly WDocument doc; readonly Story s; readonly ParaM p;
        internal WListFormat(WDocument d, Story st, ParaM para) { doc = d; s = st; p = para; }
        public List List => p.List == null ? null : new WList(doc, s, s.Paras.Where(x => x.List != null && x.List.NumId == p.List.NumId).ToList());
        public WdListType ListType => p.List?.Type ?? WdListType.wdListNoNumbering;
        public int ListLevelNumber { get { return (p.List?.Level ?? 0) + 1; } set { if (p.List != null) p.List.Level = value - 1; } }
        public string ListString => p.List?.Text ?? "";
        public InlineShape ListPictureBullet => null;
    }

    public class WLists : Coll<List>, Lists { internal WLists(IEnumerable<List> c) : base(c) { } }

    public class WList : List
    {
        readonly WDocument doc; readonly Story s; readonly List<ParaM> paras;
        internal WList(WDocument d, Story st, List<ParaM> p) { doc = d; s = st; paras = p; }
        public WRangeType Range => doc.R(s, paras.First().Start, paras.Last().End);
        public ListParagraphs ListParagraphs => new WListParagraphs(paras.Select(p => (Paragraph)new WParagraph(doc, s, p)));
    }

    public class WStoryRanges : Coll<WRangeType>, StoryRanges
    {
        internal WStoryRanges(IEnumerable<WRangeType> c) : base(c) { }
        public WRangeType this[WdStoryType Index] => Items.FirstOrDefault(r => r.StoryType == Index) ?? throw new System.Runtime.InteropServices.COMException("The requested member of the collection does not exist.");
    }

    public class WTablesOfContents : Coll<TableOfContents>, TablesOfContents { internal WTablesOfContents(IEnumerable<TableOfContents> c) : base(c) { } }
    /// <summary>A table of contents or of figures: the range of its field's result.</summary>
    public class WToc : TableOfContents, TableOfFigures
    {
        readonly WRange r;
        internal WToc(WRange range) { r = range; }
        public WRangeType Range => r;
        /// <summary>
        /// This does nothing here, while Word recomputes the page numbers listed in the table.
        /// </summary>
        public void UpdatePageNumbers() { }
    }
    public class WTablesOfFigures : Coll<TableOfFigures>, TablesOfFigures { internal WTablesOfFigures(IEnumerable<TableOfFigures> c) : base(c) { } }
    public class WComments : Coll<int>, Comments { internal WComments(int n) : base(Enumerable.Range(1, n)) { } }
    public class WRevisions : Coll<int>, Revisions { internal WRevisions(int n) : base(Enumerable.Range(1, n)) { } }
    public class WOMaths : Coll<int>, OMaths { internal WOMaths(int n) : base(Enumerable.Range(1, n)) { } }

    /// <summary>Find over the range's text: a hit moves the range onto it, as Word's Range.Find does.</summary>
    public class WFind : Find
    {
        readonly WRange r;
        string style;
        internal WFind(WRange range) { r = range; }
        public string Text { get; set; } = "";
        public bool Forward { get; set; } = true;
        public WdFindWrap Wrap { get; set; }
        public bool Format { get; set; }
        public bool MatchCase { get; set; }
        public bool MatchWholeWord { get; set; }
        public bool MatchWildcards { get; set; }
        public void ClearFormatting() { style = null; }
        public void set_Style(ref object prop) { style = prop == null ? null : prop is Style st ? st.NameLocal : prop.ToString(); }
        public bool Execute(ref object FindText, ref object MatchCase, ref object MatchWholeWord, ref object MatchWildcards, ref object MatchSoundsLike,
            ref object MatchAllWordForms, ref object Forward, ref object Wrap, ref object Format, ref object ReplaceWith, ref object Replace,
            ref object MatchKashida, ref object MatchDiacritics, ref object MatchAlefHamza, ref object MatchControl)
        {
            // Only FindText, MatchCase and Format are read. MatchWholeWord, MatchWildcards,
            // Forward, Wrap, ReplaceWith and Replace, and the matching properties, are ignored, so
            // the search always runs forward with no wrap and no replace. Only the ^t, ^p and ^^
            // codes are translated, where Word honours all of these.
            string what = FindText is string f ? f : Text;
            bool matchCase = MatchCase is bool mc ? mc : this.MatchCase;
            what = (what ?? "").Replace("^t", "\t").Replace("^p", "\r").Replace("^^", "^");
            // Searches from the range start to the end of its story (Word's wdFindStop from a collapsed range).
            string text = r.S.Text;
            int from = r.Start, to = r.End > r.Start ? r.End : text.Length;
            var cmp = matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            for (int i = from; i + what.Length <= to; i++)
            {
                if (what.Length > 0 && string.Compare(text, i, what, 0, what.Length, cmp) != 0) continue;
                if (style != null && (Format is bool fm ? fm : this.Format))
                {
                    var p = r.S.Paras.FirstOrDefault(x => x.Start <= i && i < x.End);
                    if (p == null || !string.Equals(r.Doc.Style(p.StyleId).NameLocal, style, StringComparison.OrdinalIgnoreCase)) continue;
                    if (what.Length == 0) { r.SetRange(p.Start, p.End); return true; }
                }
                else if (what.Length == 0) return false;
                r.SetRange(i, i + what.Length);
                return true;
            }
            return false;
        }
    }
}
