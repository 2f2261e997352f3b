// Word stand-in (host program, not a Word rebuild): the document model read from a real .docx with
// DocumentFormat.OpenXml. Each story is one string with Word's markers ('\r' paragraph end, '\a' end of cell
// and of row, '\v' line break, '\f' page break, '/' inline picture); paragraphs, runs, tables, fields,
// hyperlinks, bookmarks and pictures are kept as offset ranges into it. Field codes are not part of the text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Microsoft.Office.Interop.Word;

namespace WordStandIn
{
    internal class RunFmt
    {
        public string Name = "Calibri", StyleId;
        public float Size = 11;
        public int Color = (int)WdColor.wdColorAutomatic, Lang = (int)WdLanguageID.wdEnglishUS;
        public bool Bold, Italic;
        public WdColorIndex Highlight = WdColorIndex.wdNoHighlight;
        public RunFmt Copy() { return (RunFmt)MemberwiseClone(); }
    }

    internal class Span { public int Start, End; }
    internal class RunM : Span { public RunFmt F; }
    internal class MarkM : Span { public string Name; }
    internal class PicM : Span { public string Alt = ""; public float W, H; public byte[] Data; }
    internal class LinkM : Span { public string Address = "", Sub = "", Tip = ""; }
    internal class ListM { public string NumId; public int Level; public string Text = ""; public WdListType Type; }
    internal class FormM { public string Name = "", Help = "", Status = "", Default = ""; public bool Checked, CheckDefault; public float Size = 10; public int Width; public List<string> Entries = new List<string>(); }
    internal class FieldM : Span { public WdFieldType Type; public string Code = ""; public FormM Form; public bool Locked; }
    internal class ParaM : Span
    {
        public string StyleId; public int BodyIndex; public CellM Cell; public ListM List;
        public float Left, Right, First, Before, After;
        public WdParagraphAlignment Align; public bool Rtl;
    }
    internal class TableM : Span { public int BodyIndex, Cols; public string Id = ""; public CellM Parent; public List<RowM> Rows = new List<RowM>(); }
    internal class RowM : Span { public List<CellM> Cells = new List<CellM>(); }
    internal class CellM : Span { public int Row, Col; public float Width; public TableM Table; }

    internal class Story
    {
        public WdStoryType Type;
        public string PartName;                              // the package part the story is read from
        public StringBuilder Sb = new StringBuilder();
        public string Text;
        public List<object> Blocks = new List<object>();     // top-level ParaM / TableM in order
        public List<ParaM> Paras = new List<ParaM>();
        public List<RunM> Runs = new List<RunM>();
        public List<TableM> Tables = new List<TableM>();
        public List<FieldM> Fields = new List<FieldM>();
        public List<LinkM> Links = new List<LinkM>();
        public List<MarkM> Marks = new List<MarkM>();
        public List<PicM> Pics = new List<PicM>();
        public List<FloatM> Floats = new List<FloatM>();
        public LineBox[] CharLine; public float[] CharX;     // layout, per position
        public List<LineBox> Lines = new List<LineBox>();
        public int Length { get { return Text.Length; } }
    }

    /// <summary>Reads a .docx into stories (main, headers, footers) plus the few document-wide facts callers ask.</summary>
    internal partial class DocModel
    {
        const string W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        public Dictionary<WdStoryType, Story> Stories = new Dictionary<WdStoryType, Story>();
        public Dictionary<string, string> StyleNames = new Dictionary<string, string>(), BasedOn = new Dictionary<string, string>();
        public string DefaultParaStyle = "Normal";
        public int Comments, Revisions, OMaths;
        public bool TrackRevisions;
        public WdProtectionType Protection = WdProtectionType.wdNoProtection;
        public Dictionary<string, string> Props = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public float PageW = 612, PageH = 792, MTop = 72, MBottom = 72, MLeft = 72, MRight = 72, HeaderDist = 36, FooterDist = 36;

        Dictionary<string, OpenXmlElement> styleRPr = new Dictionary<string, OpenXmlElement>(), stylePPr = new Dictionary<string, OpenXmlElement>();
        OpenXmlElement defaultRPr;
        Dictionary<string, OpenXmlElement> abstractNums = new Dictionary<string, OpenXmlElement>();
        Dictionary<string, string> numToAbstract = new Dictionary<string, string>();
        Dictionary<string, int[]> listCounters = new Dictionary<string, int[]>();
        OpenXmlPart part;  // part whose relationships resolve r:id while a story is read

        public DocModel(string path)
        {
            using (var doc = WordprocessingDocument.Open(path, false))
            {
                var main = doc.MainDocumentPart;
                ReadStyles(main);
                ReadNumbering(main);
                var body = main.Document.Body;
                var sect = body.Elements().LastOrDefault(e => e.LocalName == "sectPr");
                ReadSection(sect);
                part = main;
                Stories[WdStoryType.wdMainTextStory] = ReadStory(WdStoryType.wdMainTextStory, body.Elements());
                foreach (var r in sect?.Elements().Where(e => e.LocalName == "headerReference" || e.LocalName == "footerReference") ?? Enumerable.Empty<OpenXmlElement>())
                {
                    bool header = r.LocalName == "headerReference";
                    string kind = Attr(r, "type") ?? "default";
                    var t = header ? (kind == "first" ? WdStoryType.wdFirstPageHeaderStory : kind == "even" ? WdStoryType.wdEvenPagesHeaderStory : WdStoryType.wdPrimaryHeaderStory)
                                   : (kind == "first" ? WdStoryType.wdFirstPageFooterStory : kind == "even" ? WdStoryType.wdEvenPagesFooterStory : WdStoryType.wdPrimaryFooterStory);
                    part = main.GetPartById(r.GetAttribute("id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships").Value);
                    Stories[t] = ReadStory(t, part.RootElement.Elements());
                    Stories[t].PartName = part.Uri.OriginalString;
                }
                Comments = main.WordprocessingCommentsPart?.Comments?.Elements().Count(e => e.LocalName == "comment") ?? 0;
                Revisions = body.Descendants().Count(e => e.LocalName == "ins" || e.LocalName == "del" || e.LocalName == "moveFrom" || e.LocalName == "moveTo" || e.LocalName.EndsWith("PrChange"));
                OMaths = body.Descendants().Count(e => e.LocalName == "oMath");
                var settings = main.DocumentSettingsPart?.Settings;
                if (settings != null)
                {
                    TrackRevisions = settings.Elements().Any(e => e.LocalName == "trackRevisions" && Attr(e, "val") != "0" && Attr(e, "val") != "false");
                    var prot = settings.Elements().FirstOrDefault(e => e.LocalName == "documentProtection");
                    string enf = prot == null ? null : Attr(prot, "enforcement");
                    if (enf == "1" || enf == "true")
                        switch (Attr(prot, "edit"))
                        {
                            case "readOnly": Protection = WdProtectionType.wdAllowOnlyReading; break;
                            case "comments": Protection = WdProtectionType.wdAllowOnlyComments; break;
                            case "trackedChanges": Protection = WdProtectionType.wdAllowOnlyRevisions; break;
                            case "forms": Protection = WdProtectionType.wdAllowOnlyFormFields; break;
                        }
                }
                var core = doc.PackageProperties;
                Props["Title"] = core.Title; Props["Subject"] = core.Subject; Props["Author"] = core.Creator;
                Props["Keywords"] = core.Keywords; Props["Last author"] = core.LastModifiedBy; Props["Comments"] = core.Description;
            }
        }

        static string Attr(OpenXmlElement e, string name)
        {
            foreach (var a in e.GetAttributes()) if (a.LocalName == name) return a.Value;
            return null;
        }
        /// <summary>The bytes of the image part a blip names, or null.</summary>
        byte[] ImageData(OpenXmlElement blip)
        {
            string id = blip == null ? null : Attr(blip, "embed");
            if (id == null || !part.Parts.Any(p => p.RelationshipId == id)) return null;
            using (var stream = part.GetPartById(id).GetStream())
            using (var copy = new System.IO.MemoryStream()) { stream.CopyTo(copy); return copy.ToArray(); }
        }
        static OpenXmlElement Child(OpenXmlElement e, string name) { return e?.Elements().FirstOrDefault(c => c.LocalName == name); }
        static string ChildVal(OpenXmlElement e, string name) { var c = Child(e, name); return c == null ? null : Attr(c, "val"); }
        static bool OnOff(OpenXmlElement e, string name, bool current)
        {
            var c = Child(e, name); if (c == null) return current;
            string v = Attr(c, "val"); return v == null || v == "1" || v == "true" || v == "on";
        }
        static float Twips(string v, float def) { float f; return v != null && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f / 20f : def; }

        void ReadStyles(MainDocumentPart main)
        {
            var styles = main.StyleDefinitionsPart?.Styles;
            if (styles == null) return;
            // Only the default run properties are read from docDefaults. The default paragraph
            // properties there (spacing, indents) are not applied to paragraphs here, whereas Word
            // applies them under every paragraph style.
            defaultRPr = Child(Child(Child(styles, "docDefaults"), "rPrDefault"), "rPr");
            foreach (var s in styles.Elements().Where(e => e.LocalName == "style"))
            {
                string id = Attr(s, "styleId"); if (id == null) continue;
                string name = ChildVal(s, "name") ?? id;
                // Word shows built-in style names capitalised ("heading 1" is NameLocal "Heading 1").
                StyleNames[id] = name.Length > 0 ? char.ToUpperInvariant(name[0]) + name.Substring(1) : name;
                string b = ChildVal(s, "basedOn"); if (b != null) BasedOn[id] = b;
                if (Child(s, "rPr") != null) styleRPr[id] = Child(s, "rPr");
                if (Child(s, "pPr") != null) stylePPr[id] = Child(s, "pPr");
                if (Attr(s, "type") == "paragraph" && (Attr(s, "default") == "1" || Attr(s, "default") == "true")) DefaultParaStyle = id;
            }
        }

        void ReadNumbering(MainDocumentPart main)
        {
            var num = main.NumberingDefinitionsPart?.Numbering;
            if (num == null) return;
            foreach (var a in num.Elements().Where(e => e.LocalName == "abstractNum")) abstractNums[Attr(a, "abstractNumId")] = a;
            foreach (var n in num.Elements().Where(e => e.LocalName == "num")) numToAbstract[Attr(n, "numId")] = ChildVal(n, "abstractNumId");
        }

        /// <summary>
        /// One page setup, taken from the body's final sectPr, serves the whole document, and
        /// headers and footers come only from that section. Word keeps a separate PageSetup and
        /// header/footer set for each section.
        /// </summary>
        void ReadSection(OpenXmlElement sect)
        {
            var sz = Child(sect, "pgSz"); var mar = Child(sect, "pgMar");
            if (sz != null) { PageW = Twips(Attr(sz, "w"), PageW); PageH = Twips(Attr(sz, "h"), PageH); }
            if (mar != null)
            {
                MTop = Math.Abs(Twips(Attr(mar, "top"), MTop)); MBottom = Math.Abs(Twips(Attr(mar, "bottom"), MBottom));
                MLeft = Twips(Attr(mar, "left"), MLeft); MRight = Twips(Attr(mar, "right"), MRight);
                HeaderDist = Twips(Attr(mar, "header"), HeaderDist); FooterDist = Twips(Attr(mar, "footer"), FooterDist);
            }
        }

        // ---- reading a story ----
        Story st;
        class FieldState { public StringBuilder Code = new StringBuilder(); public int ResultStart = -1; public OpenXmlElement FfData; }
        Stack<FieldState> fields = new Stack<FieldState>();
        Dictionary<string, MarkM> openMarks = new Dictionary<string, MarkM>();

        Story ReadStory(WdStoryType type, IEnumerable<OpenXmlElement> blocks)
        {
            st = new Story { Type = type };
            AddBlocks(blocks, null, true);
            if (st.Sb.Length == 0 || st.Paras.Count == 0) { st.Paras.Add(new ParaM { Start = st.Sb.Length, End = st.Sb.Length + 1, StyleId = DefaultParaStyle }); st.Blocks.Add(st.Paras[0]); st.Sb.Append('\r'); }
            st.Text = st.Sb.ToString();
            st.Paras.Sort((a, b) => a.Start.CompareTo(b.Start));
            return st;
        }

        void AddBlocks(IEnumerable<OpenXmlElement> blocks, CellM cell, bool top)
        {
            int index = 0;
            foreach (var el in blocks)
            {
                int bodyIndex = index++;
                if (el.LocalName == "p") { var p = AddPara(el, cell, bodyIndex); if (top) st.Blocks.Add(p); }
                else if (el.LocalName == "tbl") { var t = AddTable(el, cell, bodyIndex); if (top) st.Blocks.Add(t); }
                else if (el.LocalName == "sdt" || el.LocalName == "customXml")
                {
                    var content = Child(el, "sdtContent")?.Elements() ?? el.Elements();
                    int before = st.Blocks.Count;
                    AddBlocks(content, cell, top);
                    foreach (var b in st.Blocks.Skip(before)) { if (b is ParaM pm) pm.BodyIndex = bodyIndex; else if (b is TableM tm) tm.BodyIndex = bodyIndex; }
                }
            }
        }

        ParaM AddPara(OpenXmlElement p, CellM cell, int bodyIndex)
        {
            var pPr = Child(p, "pPr");
            var para = new ParaM { Start = st.Sb.Length, Cell = cell, BodyIndex = bodyIndex, StyleId = ChildVal(pPr, "pStyle") ?? DefaultParaStyle };
            // Indents, spacing and alignment: the style chain first, then the paragraph's own properties.
            foreach (var props in StyleChain(para.StyleId).Select(id => stylePPr.TryGetValue(id, out var x) ? x : null).Concat(new[] { pPr }))
            {
                if (props == null) continue;
                var ind = Child(props, "ind");
                if (ind != null)
                {
                    para.Left = Twips(Attr(ind, "left") ?? Attr(ind, "start"), para.Left); para.Right = Twips(Attr(ind, "right") ?? Attr(ind, "end"), para.Right);
                    para.First = Attr(ind, "hanging") != null ? -Twips(Attr(ind, "hanging"), 0) : Twips(Attr(ind, "firstLine"), para.First);
                }
                var sp = Child(props, "spacing");
                if (sp != null) { para.Before = Twips(Attr(sp, "before"), para.Before); para.After = Twips(Attr(sp, "after"), para.After); }
                switch (ChildVal(props, "jc"))
                {
                    case "center": para.Align = WdParagraphAlignment.wdAlignParagraphCenter; break;
                    case "right": case "end": para.Align = WdParagraphAlignment.wdAlignParagraphRight; break;
                    case "both": para.Align = WdParagraphAlignment.wdAlignParagraphJustify; break;
                    case "left": case "start": para.Align = WdParagraphAlignment.wdAlignParagraphLeft; break;
                }
                para.Rtl = OnOff(props, "bidi", para.Rtl);
                var numPr = Child(props, "numPr");
                if (numPr != null) para.List = MakeList(ChildVal(numPr, "numId"), ChildVal(numPr, "ilvl"), para.List);
            }
            if (para.List != null && (para.List.NumId == "0" || para.List.NumId == null)) para.List = null;
            if (para.List != null) para.List.Text = ListString(para.List);
            var baseFmt = new RunFmt();
            ApplyRPr(baseFmt, defaultRPr);
            foreach (var id in StyleChain(para.StyleId)) if (styleRPr.TryGetValue(id, out var r)) ApplyRPr(baseFmt, r);
            Inline(p, baseFmt);
            st.Sb.Append('\r');
            para.End = st.Sb.Length;
            st.Paras.Add(para);
            return para;
        }

        IEnumerable<string> StyleChain(string id)
        {
            var chain = new List<string>();
            while (id != null && !chain.Contains(id) && chain.Count < 20) { chain.Insert(0, id); BasedOn.TryGetValue(id, out id); }
            return chain;
        }

        ListM MakeList(string numId, string ilvl, ListM prev)
        {
            var l = new ListM { NumId = numId ?? prev?.NumId, Level = ilvl != null ? int.Parse(ilvl) : prev?.Level ?? 0 };
            return l;
        }

        OpenXmlElement Level(ListM l)
        {
            if (l.NumId == null || !numToAbstract.TryGetValue(l.NumId, out var a) || a == null || !abstractNums.TryGetValue(a, out var abs)) return null;
            return abs.Elements().FirstOrDefault(e => e.LocalName == "lvl" && Attr(e, "ilvl") == l.Level.ToString());
        }

        string ListString(ListM l)
        {
            var lvl = Level(l);
            string fmt = ChildVal(lvl, "numFmt") ?? "decimal", text = ChildVal(lvl, "lvlText") ?? "";
            numToAbstract.TryGetValue(l.NumId, out var absId);
            string multi = absId != null && abstractNums.TryGetValue(absId, out var abs) ? ChildVal(abs, "multiLevelType") : null;
            l.Type = fmt == "bullet" ? WdListType.wdListBullet : fmt == "none" ? WdListType.wdListListNumOnly
                   : multi == "multilevel" ? WdListType.wdListOutlineNumbering : WdListType.wdListSimpleNumbering;
            if (fmt == "bullet") return text;
            // Counters start at zero for each NumId and always reset every deeper level. The lvl
            // start value, lvlRestart and any startOverride are not read. In Word, a list whose
            // level starts at 5 numbers its first item 5; here it is numbered 1.
            if (!listCounters.TryGetValue(l.NumId, out var c)) listCounters[l.NumId] = c = new int[9];
            c[l.Level]++;
            for (int i = l.Level + 1; i < 9; i++) c[i] = 0;
            for (int i = 0; i <= l.Level; i++)
            {
                var li = Level(new ListM { NumId = l.NumId, Level = i });
                text = text.Replace("%" + (i + 1), Number(Math.Max(c[i], 1), ChildVal(li, "numFmt") ?? "decimal"));
            }
            return text;
        }

        static string Number(int n, string fmt)
        {
            switch (fmt)
            {
                // Letters wrap after z: 27 gives "a" here, where Word gives "aa" (and 28 gives
                // "bb").
                case "lowerLetter": return ((char)('a' + (n - 1) % 26)).ToString();
                case "upperLetter": return ((char)('A' + (n - 1) % 26)).ToString();
                case "lowerRoman": return Roman(n).ToLowerInvariant();
                case "upperRoman": return Roman(n);
                // Any number format not matched above, such as ordinal or cardinalText, is written
                // as plain decimal digits, where Word spells or suffixes the number.
                default: return n.ToString(CultureInfo.InvariantCulture);
            }
        }

        static string Roman(int n)
        {
            var sb = new StringBuilder();
            int[] v = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
            string[] s = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
            for (int i = 0; i < v.Length; i++) while (n >= v[i]) { sb.Append(s[i]); n -= v[i]; }
            return sb.ToString();
        }

        void ApplyRPr(RunFmt f, OpenXmlElement rPr)
        {
            if (rPr == null) return;
            var fonts = Child(rPr, "rFonts");
            // Only the explicit ascii or hAnsi font name is taken. Theme font attributes are
            // ignored, so the name stays at the earlier value (Calibri by default), while Word
            // resolves the theme font.
            if (fonts != null && (Attr(fonts, "ascii") ?? Attr(fonts, "hAnsi")) != null) f.Name = Attr(fonts, "ascii") ?? Attr(fonts, "hAnsi");
            string sz = ChildVal(rPr, "sz"); if (sz != null) f.Size = float.Parse(sz, CultureInfo.InvariantCulture) / 2f;
            string col = ChildVal(rPr, "color");
            if (col != null)
            {
                int rgb;
                if (col == "auto") f.Color = (int)WdColor.wdColorAutomatic;
                else if (int.TryParse(col, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out rgb))
                    f.Color = ((rgb & 0xFF) << 16) | (rgb & 0xFF00) | ((rgb >> 16) & 0xFF);   // WdColor is BGR
            }
            f.Bold = OnOff(rPr, "b", f.Bold); f.Italic = OnOff(rPr, "i", f.Italic);
            string hl = ChildVal(rPr, "highlight");
            if (hl != null)
            {
                WdColorIndex h;
                // The OOXML name is turned into a WdColorIndex member by prefixing "wd". Names
                // with no member of that spelling, such as cyan or lightGray, keep the earlier
                // highlight, where Word reports wdTurquoise or wdGray25. Names that do match a
                // member, such as green, map to that member even though Word may report a
                // different one.
                f.Highlight = hl == "none" ? WdColorIndex.wdNoHighlight : Enum.TryParse("wd" + char.ToUpperInvariant(hl[0]) + hl.Substring(1), out h) ? h : f.Highlight;
            }
            string lang = ChildVal(rPr, "lang");
            if (lang != null) try { f.Lang = CultureInfo.GetCultureInfo(lang).LCID; } catch (CultureNotFoundException) { }
        }

        // Walks a paragraph's inline content in document order, appending its visible text.
        void Inline(OpenXmlElement el, RunFmt baseFmt)
        {
            foreach (var c in el.Elements())
            {
                switch (c.LocalName)
                {
                    case "pPr": case "rPr": case "del": case "moveFrom": case "proofErr": break;
                    case "r": Run(c, baseFmt); break;
                    case "hyperlink":
                        {
                            var link = new LinkM { Start = st.Sb.Length, Sub = Attr(c, "anchor") ?? "", Tip = Attr(c, "tooltip") ?? "" };
                            string rid = c.GetAttributes().FirstOrDefault(a => a.LocalName == "id").Value;
                            if (rid != null) link.Address = part.HyperlinkRelationships.FirstOrDefault(h => h.Id == rid)?.Uri.OriginalString ?? "";
                            Inline(c, baseFmt);
                            link.End = st.Sb.Length;
                            st.Links.Add(link);
                            st.Fields.Add(new FieldM { Start = link.Start, End = link.End, Type = WdFieldType.wdFieldHyperlink, Code = " HYPERLINK \"" + link.Address + "\"" + (link.Sub != "" ? " \\l \"" + link.Sub + "\"" : "") + " " });
                            break;
                        }
                    case "fldSimple":
                        {
                            int s = st.Sb.Length;
                            Inline(c, baseFmt);
                            AddField(Attr(c, "instr") ?? "", s, st.Sb.Length, null);
                            break;
                        }
                    case "bookmarkStart": openMarks[Attr(c, "id") ?? ""] = new MarkM { Name = Attr(c, "name"), Start = st.Sb.Length }; break;
                    case "bookmarkEnd":
                        {
                            if (openMarks.TryGetValue(Attr(c, "id") ?? "", out var m)) { m.End = st.Sb.Length; st.Marks.Add(m); openMarks.Remove(Attr(c, "id")); }
                            break;
                        }
                    case "sdt": Inline(Child(c, "sdtContent") ?? c, baseFmt); break;
                    default: if (c.HasChildren) Inline(c, baseFmt); break;   // ins, smartTag, customXml, moveTo...
                }
            }
        }

        bool InCode { get { return fields.Any(f => f.ResultStart < 0); } }

        void Run(OpenXmlElement r, RunFmt baseFmt)
        {
            var f = baseFmt.Copy();
            var rPr = Child(r, "rPr");
            string rStyle = ChildVal(rPr, "rStyle");
            if (rStyle != null) { f.StyleId = rStyle; foreach (var id in StyleChain(rStyle)) if (styleRPr.TryGetValue(id, out var sr)) ApplyRPr(f, sr); }
            ApplyRPr(f, rPr);
            int start = st.Sb.Length;
            foreach (var c in r.Elements())
            {
                switch (c.LocalName)
                {
                    case "fldChar":
                        {
                            string t = Attr(c, "fldCharType");
                            if (t == "begin") fields.Push(new FieldState { FfData = Child(c, "ffData") });
                            else if (t == "separate" && fields.Count > 0) fields.Peek().ResultStart = st.Sb.Length;
                            else if (t == "end" && fields.Count > 0)
                            {
                                var fs = fields.Pop();
                                AddField(fs.Code.ToString(), fs.ResultStart < 0 ? st.Sb.Length : fs.ResultStart, st.Sb.Length, fs.FfData);
                            }
                            break;
                        }
                    case "instrText": if (fields.Count > 0) fields.Peek().Code.Append(c.InnerText); break;
                    default:
                        if (InCode) break;
                        switch (c.LocalName)
                        {
                            case "t": st.Sb.Append(c.InnerText); break;
                            case "tab": st.Sb.Append('\t'); break;
                            case "br": st.Sb.Append(Attr(c, "type") == "page" ? '\f' : '\v'); break;
                            case "cr": st.Sb.Append('\v'); break;
                            // A non-breaking hyphen becomes an ordinary '-'; Word's Range.Text
                            // gives character 30 for it. A softHyphen element matches no case
                            // below and adds nothing, where Word gives character 31.
                            case "noBreakHyphen": st.Sb.Append('-'); break;
                            case "sym": { int code; if (int.TryParse(Attr(c, "char"), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code)) st.Sb.Append((char)code); break; }
                            case "drawing":
                                {
                                    var inline = c.Descendants().FirstOrDefault(d => d.LocalName == "inline");
                                    if (inline == null) { var anchor = c.Descendants().FirstOrDefault(d => d.LocalName == "anchor"); if (anchor != null) ReadFloat(st, anchor); break; }
                                    var ext = Child(inline, "extent"); var docPr = Child(inline, "docPr");
                                    st.Pics.Add(new PicM
                                    {
                                        Start = st.Sb.Length, End = st.Sb.Length + 1, Alt = (docPr == null ? null : Attr(docPr, "descr")) ?? "",
                                        W = ext == null ? 72 : long.Parse(Attr(ext, "cx")) / 12700f, H = ext == null ? 72 : long.Parse(Attr(ext, "cy")) / 12700f,
                                        Data = ImageData(inline.Descendants().FirstOrDefault(d => d.LocalName == "blip"))
                                    });
                                    st.Sb.Append('/');
                                    break;
                                }
                        }
                        break;
                }
            }
            if (st.Sb.Length > start) st.Runs.Add(new RunM { Start = start, End = st.Sb.Length, F = f });
        }

        static readonly Dictionary<string, WdFieldType> FieldTypes = new Dictionary<string, WdFieldType>
        {
            { "TOC", WdFieldType.wdFieldTOC }, { "REF", WdFieldType.wdFieldRef }, { "PAGEREF", WdFieldType.wdFieldPageRef },
            { "PAGE", WdFieldType.wdFieldPage }, { "SEQ", WdFieldType.wdFieldSequence }, { "HYPERLINK", WdFieldType.wdFieldHyperlink },
            { "FORMTEXT", WdFieldType.wdFieldFormTextInput }, { "FORMCHECKBOX", WdFieldType.wdFieldFormCheckBox },
            { "FORMDROPDOWN", WdFieldType.wdFieldFormDropDown }, { "=", WdFieldType.wdFieldFormula }, { "EQ", WdFieldType.wdFieldExpression },
            { "GOTOBUTTON", WdFieldType.wdFieldGoToButton }, { "MACROBUTTON", WdFieldType.wdFieldMacroButton }, { "NEXT", WdFieldType.wdFieldNext },
            { "NEXTIF", WdFieldType.wdFieldNextIf }, { "NOTEREF", WdFieldType.wdFieldNoteRef }, { "STYLEREF", WdFieldType.wdFieldStyleRef },
            { "TC", WdFieldType.wdFieldTOCEntry }, { "XE", WdFieldType.wdFieldIndexEntry }, { "INDEX", WdFieldType.wdFieldIndex },
            { "INCLUDEPICTURE", WdFieldType.wdFieldIncludePicture }, { "EMBED", WdFieldType.wdFieldEmbed }, { "CONTROL", WdFieldType.wdFieldOCX }
        };

        void AddField(string code, int start, int end, OpenXmlElement ffData)
        {
            string word = code.Trim().Split(' ', '\t').FirstOrDefault() ?? "";
            if (word.StartsWith("=")) word = "=";
            WdFieldType type;
            // Only the keywords listed in FieldTypes get a type. Any other field, such as DATE or
            // AUTHOR, becomes wdFieldEmpty, while Word reports its own type for each.
            if (!FieldTypes.TryGetValue(word.ToUpperInvariant(), out type)) type = WdFieldType.wdFieldEmpty;
            var f = new FieldM { Start = start, End = end, Type = type, Code = code };
            if (type == WdFieldType.wdFieldFormTextInput || type == WdFieldType.wdFieldFormCheckBox || type == WdFieldType.wdFieldFormDropDown)
            {
                var form = f.Form = new FormM { Name = ChildVal(ffData, "name") ?? "", Help = ChildVal(ffData, "helpText") ?? "", Status = ChildVal(ffData, "statusText") ?? "" };
                var cb = Child(ffData, "checkBox");
                if (cb != null)
                {
                    form.CheckDefault = OnOff(cb, "default", false); form.Checked = OnOff(cb, "checked", form.CheckDefault);
                    string size = ChildVal(cb, "size"); if (size != null) form.Size = float.Parse(size, CultureInfo.InvariantCulture) / 2f;
                }
                var ti = Child(ffData, "textInput");
                if (ti != null) { form.Default = ChildVal(ti, "default") ?? ""; int.TryParse(ChildVal(ti, "maxLength"), out form.Width); }
                var dd = Child(ffData, "ddList");
                if (dd != null) form.Entries.AddRange(dd.Elements().Where(e => e.LocalName == "listEntry").Select(e => Attr(e, "val")));
            }
            if (type == WdFieldType.wdFieldHyperlink)
            {
                var parts = code.Split('"');
                var link = new LinkM { Start = start, End = end, Address = parts.Length > 1 && !code.Contains("\\l \"" + parts[1]) ? parts[1] : "" };
                int l = code.IndexOf("\\l", StringComparison.Ordinal);
                if (l >= 0) { var sub = code.Substring(l).Split('"'); if (sub.Length > 1) link.Sub = sub[1]; }
                st.Links.Add(link);
            }
            st.Fields.Add(f);
        }

        TableM AddTable(OpenXmlElement tbl, CellM parent, int bodyIndex)
        {
            var t = new TableM { Start = st.Sb.Length, BodyIndex = bodyIndex, Parent = parent };
            st.Tables.Add(t);
            t.Cols = Child(tbl, "tblGrid")?.Elements().Count(e => e.LocalName == "gridCol") ?? 0;
            foreach (var tr in tbl.Elements().Where(e => e.LocalName == "tr"))
            {
                var row = new RowM { Start = st.Sb.Length };
                foreach (var tc in tr.Elements().Where(e => e.LocalName == "tc"))
                {
                    var cell = new CellM { Start = st.Sb.Length, Row = t.Rows.Count + 1, Col = row.Cells.Count + 1, Table = t };
                    var tcW = Child(Child(tc, "tcPr"), "tcW");
                    cell.Width = tcW != null && Attr(tcW, "type") != "pct" ? Twips(Attr(tcW, "w"), 0) : 0;
                    AddBlocks(tc.Elements(), cell, false);
                    // The cell's last paragraph mark is overwritten, so a cell ends with the
                    // single character '\a'. Word's Range.Text ends each cell with "\r\a"
                    // (characters 13 and 7).
                    if (st.Sb.Length > cell.Start && st.Sb[st.Sb.Length - 1] == '\r') st.Sb[st.Sb.Length - 1] = '\a';   // end-of-cell mark
                    else st.Sb.Append('\a');
                    cell.End = st.Sb.Length;
                    row.Cells.Add(cell);
                }
                // The row end is the lone '\a' here too, where Word's Range.Text gives "\r\a" at
                // each end-of-row mark.
                st.Sb.Append('\a');   // end-of-row mark
                row.End = st.Sb.Length;
                t.Rows.Add(row);
            }
            t.Cols = Math.Max(t.Cols, t.Rows.Count == 0 ? 0 : t.Rows.Max(r => r.Cells.Count));
            t.End = st.Sb.Length;
            return t;
        }
    }
}
