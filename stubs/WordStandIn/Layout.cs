// Word stand-in (host program, not a Word rebuild): a page layout by a fixed metric (12 pt lines, 6 pt per
// character, pictures at their own size) and the per-page EMF a renderer would give, written record by record
// because Mono cannot record metafiles.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Office.Interop.Word;

namespace WordStandIn
{
    internal class LineBox
    {
        public int Page, Start, End;
        public Story Story;
        public float Left, Top, Width, Height;
        public RowM Row;                               // set for a table row line
        public List<RectM> Cells = new List<RectM>();  // a row's cell rectangles, then its end-of-row mark
    }

    internal class RectM
    {
        public Story Story; public int Start, End;
        public float Left, Top, Width, Height;
        public List<LineBox> Lines = new List<LineBox>();
        public FloatM Float;                           // set for a floating shape's rectangle
    }

    internal class PageM
    {
        public int Number;
        public List<RectM> Rects = new List<RectM>();
        public RectM Main;
    }

    internal partial class Layout
    {
        public const float LineH = 12, CharW = 6;
        public List<PageM> Pages = new List<PageM>();
        readonly DocModel m;
        float y; int page;

        /// <summary>The page's main-text rectangle, cut where a table of contents (a TOC field's result) begins and ends, so the table has text rectangles of its own (the TOC checkpoint looks for one inside it).</summary>
        IEnumerable<RectM> Pieces(RectM main)
        {
            var tocs = main.Story.Fields.Where(f => f.Type == WdFieldType.wdFieldTOC).ToList();
            var groups = new List<List<LineBox>>();
            int last = -2;
            foreach (var l in main.Lines)
            {
                int key = tocs.FindIndex(f => f.Start <= l.Start && l.Start < f.End);
                if (key != last) groups.Add(new List<LineBox>());
                groups.Last().Add(l);
                last = key;
            }
            if (groups.Count < 2) return new[] { main };
            return groups.Select(g => new RectM { Story = main.Story, Start = g[0].Start, End = g.Last().End, Left = main.Left, Top = g[0].Top, Width = main.Width, Height = g.Last().Top + g.Last().Height - g[0].Top, Lines = g });
        }

        public Layout(DocModel model)
        {
            m = model;
            var main = m.Stories[WdStoryType.wdMainTextStory];
            Prepare(main);
            page = 1; y = m.MTop;
            foreach (var b in main.Blocks)
            {
                if (b is ParaM p) FlowPara(main, p, m.MLeft, m.PageW - m.MRight, true);
                else FlowTable(main, (TableM)b, m.MLeft, m.PageW - m.MRight, true);
            }
            for (int i = 1; i <= page; i++)
            {
                var lines = main.Lines.Where(l => l.Page == i).ToList();
                var rect = new RectM { Story = main, Left = m.MLeft, Top = m.MTop, Width = m.PageW - m.MLeft - m.MRight, Height = m.PageH - m.MTop - m.MBottom, Lines = lines };
                rect.Start = lines.Count > 0 ? lines[0].Start : main.Length; rect.End = lines.Count > 0 ? lines.Last().End : main.Length;
                var pm = new PageM { Number = i, Main = rect };
                Pages.Add(pm);
            }
            // Only the primary header and footer are laid out; they repeat on every page.
            AddRepeating(WdStoryType.wdPrimaryHeaderStory, true);
            AddRepeating(WdStoryType.wdPrimaryFooterStory, false);
            foreach (var pm in Pages) { pm.Rects.InsertRange(pm.Rects.Count(r => r.Story.Type != WdStoryType.wdPrimaryFooterStory), Pieces(pm.Main)); }
            foreach (var pm in Pages)
            {
                var header = pm.Rects.FirstOrDefault(r => r.Story.Type == WdStoryType.wdPrimaryHeaderStory);
                if (header != null) { pm.Rects.Remove(header); pm.Rects.Insert(0, header); }
            }
            AddFloats(main);
        }

        static void Prepare(Story s)
        {
            s.CharLine = new LineBox[s.Length + 1];
            s.CharX = new float[s.Length + 1];
        }

        void AddRepeating(WdStoryType type, bool header)
        {
            Story s;
            if (!m.Stories.TryGetValue(type, out s) || s.Text.Trim('\r', '\a', ' ').Length == 0) return;
            Prepare(s);
            page = 1; y = 0;
            foreach (var b in s.Blocks)
            {
                if (b is ParaM p) FlowPara(s, p, m.MLeft, m.PageW - m.MRight, false);
                else FlowTable(s, (TableM)b, m.MLeft, m.PageW - m.MRight, false);
            }
            // The header keeps its height without moving the main text, which always starts at the
            // top margin; in Word a header taller than that space pushes the body text down.
            float height = y, top = header ? m.HeaderDist : m.PageH - m.FooterDist - height;
            foreach (var l in s.Lines) { l.Top += top; foreach (var c in l.Cells) { c.Top += top; foreach (var cl in c.Lines) cl.Top += top; } }
            foreach (var pm in Pages)
                pm.Rects.Add(new RectM { Story = s, Start = 0, End = s.Length, Left = m.MLeft, Top = top, Width = m.PageW - m.MLeft - m.MRight, Height = height, Lines = s.Lines });
        }

        float Width(Story s, int pos)
        {
            char c = s.Text[pos];
            if (c == '\r' || c == '\a' || c == '\f' || c == '\v') return 0;
            var pic = c == '/' ? s.Pics.FirstOrDefault(p => p.Start == pos) : null;
            return pic != null ? pic.W : CharW;
        }

        void NewPage() { page++; y = m.MTop; }

        // Lays one paragraph out in lines between left and right; paginate only for the main story.
        void FlowPara(Story s, ParaM p, float left, float right, bool paginate, List<LineBox> into = null)
        {
            y += p.Before;
            int pos = p.Start;
            bool first = true;
            while (pos < p.End)
            {
                float x0 = left + p.Left + (first ? p.First : 0), x = x0;
                int start = pos, lastSpace = -1;
                bool pageBreak = false;
                while (pos < p.End)
                {
                    char c = s.Text[pos];
                    float w = Width(s, pos);
                    if (x + w > right - p.Right && pos > start)
                    {
                        if (lastSpace > start) pos = lastSpace + 1;
                        break;
                    }
                    x += w; pos++;
                    if (c == ' ') lastSpace = pos - 1;
                    if (c == '\v') break;
                    if (c == '\f') { pageBreak = true; break; }
                }
                float h = LineH;
                foreach (var pic in s.Pics) if (pic.Start >= start && pic.Start < pos) h = Math.Max(h, pic.H);
                // Lines go to a new page one at a time, with no widow and orphan control as Word's
                // default Normal style applies, so a paragraph's last line can stand alone at a
                // page top here.
                if (paginate && y + h > m.PageH - m.MBottom && s.Lines.Any(l => l.Page == page)) NewPage();
                var line = new LineBox { Page = page, Story = s, Start = start, End = pos, Left = x0, Top = y, Height = h };
                float cx = x0;
                for (int i = start; i < pos; i++) { s.CharLine[i] = line; s.CharX[i] = cx; cx += Width(s, i); }
                line.Width = Math.Max(cx - x0, 1);
                (into ?? s.Lines).Add(line);
                y += h;
                first = false;
                if (pageBreak && paginate) NewPage();
            }
            y += p.After;
        }

        void FlowTable(Story s, TableM t, float left, float right, bool paginate, List<LineBox> into = null)
        {
            foreach (var row in t.Rows)
            {
                float top = y, x = left, bottom = top;
                float each = (right - left) / Math.Max(1, t.Cols);
                var rowLine = new LineBox { Story = s, Start = row.Start, End = row.End, Left = left, Top = top, Width = right - left, Row = row };
                foreach (var cell in row.Cells)
                {
                    float w = cell.Width > 0 ? cell.Width : each;
                    var rect = new RectM { Story = s, Start = cell.Start, End = cell.End, Left = x, Top = top, Width = w };
                    y = top;
                    foreach (var p in s.Paras.Where(p => p.Start >= cell.Start && p.End <= cell.End)) FlowPara(s, p, x, x + w, false, rect.Lines);
                    rect.Height = y - top;
                    bottom = Math.Max(bottom, y);
                    rowLine.Cells.Add(rect);
                    x += w;
                }
                rowLine.Cells.Add(new RectM { Story = s, Start = row.End - 1, End = row.End, Left = x, Top = top, Width = 0 });
                rowLine.Height = bottom - top;
                foreach (var c in rowLine.Cells) c.Height = rowLine.Height;
                y = bottom;
                if (paginate && bottom > m.PageH - m.MBottom && s.Lines.Any(l => l.Page == page))
                {
                    // The row does not fit: it moves whole to the next page.
                    NewPage();
                    // Word lets a row break across pages by default; here a row never splits, and
                    // a row taller than a page still runs past its page's bottom margin.
                    float shift = y - top;
                    rowLine.Top += shift;
                    foreach (var c in rowLine.Cells) { c.Top += shift; foreach (var l in c.Lines) l.Top += shift; }
                    y = rowLine.Top + rowLine.Height;
                }
                rowLine.Page = page;
                foreach (var c in rowLine.Cells) foreach (var l in c.Lines) l.Page = page;
                s.CharLine[row.End - 1] = rowLine; s.CharX[row.End - 1] = x;
                (into ?? s.Lines).Add(rowLine);
            }
        }

        // ---- EMF (little-endian records: header; per run of each line a font, its colour and EXTTEXTOUTW; EOF) ----
        public byte[] Emf(PageM pm)
        {
            var recs = new List<byte[]>();
            int handles = 1;
            // As Word's page metafiles start: an EMF+ comment with the EMF+ header (72 dpi: one device
            // unit per point) and GetDC, then the GDI records.
            recs.Add(Record(70, w =>
            {
                w.Write(4 + 28 + 12); w.Write(0x2B464D45);                                           // EMR_COMMENT, "EMF+"
                w.Write((ushort)0x4001); w.Write((ushort)1); w.Write(28); w.Write(16);              // EmfPlusHeader
                w.Write(unchecked((int)0xDBC01002)); w.Write(0); w.Write(72); w.Write(72);
                w.Write((ushort)0x4004); w.Write((ushort)0); w.Write(12); w.Write(0);               // EmfPlusGetDC
            }));
            // Only text runs and inline pictures give records: floating shapes, borders, shading,
            // table gridlines and underlines are not drawn, though Word's page metafile draws
            // them.
            foreach (var rect in pm.Rects)
                foreach (var line in rect.Lines.SelectMany(l => l.Row != null ? l.Cells.SelectMany(c => c.Lines) : new[] { l }))
                    foreach (var run in line.Story.Runs.Where(r => r.Start < line.End && r.End > line.Start))
                    {
                        // One text record per run of the line, in the run's font and colour.
                        int from = Math.Max(run.Start, line.Start), to = Math.Min(run.End, line.End);
                        var sb = new StringBuilder();
                        for (int i = from; i < to; i++)
                        {
                            char c = line.Story.Text[i];
                            if (c == '\t') sb.Append(' ');
                            else if (c >= ' ' && !(c == '/' && line.Story.Pics.Any(p => p.Start == i))) sb.Append(c);
                        }
                        string text = sb.ToString().TrimEnd();
                        if (text.Trim().Length > 0)
                        {
                            recs.Add(FontRecord(handles, run.F));
                            recs.Add(Record(37, w => w.Write(handles)));       // EMR_SELECTOBJECT
                            handles++;
                            int bgr = run.F.Color == (int)WdColor.wdColorAutomatic ? 0 : run.F.Color;
                            recs.Add(Record(24, w => w.Write(bgr)));          // EMR_SETTEXTCOLOR (COLORREF is 0x00BBGGRR, as WdColor)
                            recs.Add(TextRecord(line.Story.CharX[from], line.Top, text));
                        }
                        foreach (var pic in line.Story.Pics.Where(p => p.Start >= from && p.Start < to && p.Data != null))
                            recs.Add(PictureRecord(line.Story.CharX[pic.Start], line.Top, pic));
                    }
            recs.Add(Record(14, w => { w.Write(0); w.Write(16); w.Write(20); }));   // EMR_EOF
            int w0 = (int)Math.Round(m.PageW), h0 = (int)Math.Round(m.PageH);
            int total = 108 + recs.Sum(r => r.Length);
            var header = Record(1, w =>
            {
                w.Write(0); w.Write(0); w.Write(w0 - 1); w.Write(h0 - 1);                          // rclBounds (device units = points)
                w.Write(0); w.Write(0); w.Write((int)(m.PageW * 2540 / 72)); w.Write((int)(m.PageH * 2540 / 72)); // rclFrame, 0.01 mm
                w.Write(0x464D4520); w.Write(0x10000); w.Write(total); w.Write(recs.Count + 1);
                w.Write((short)handles); w.Write((short)0); w.Write(0); w.Write(0); w.Write(0);     // handles, reserved, no description, no palette
                w.Write(w0); w.Write(h0);                                                          // szlDevice: one pixel per point
                w.Write((int)(m.PageW * 25.4 / 72)); w.Write((int)(m.PageH * 25.4 / 72));            // szlMillimeters
                w.Write(0); w.Write(0); w.Write(0);                                                // no pixel format, no OpenGL
                w.Write((int)(m.PageW * 25400 / 72)); w.Write((int)(m.PageH * 25400 / 72));          // szlMicrometers
            });
            using (var ms = new MemoryStream())
            {
                ms.Write(header, 0, header.Length);
                foreach (var r in recs) ms.Write(r, 0, r.Length);
                return ms.ToArray();
            }
        }

        static byte[] Record(int type, Action<BinaryWriter> body)
        {
            using (var ms = new MemoryStream())
            using (var w = new BinaryWriter(ms))
            {
                w.Write(type); w.Write(0);
                body(w);
                while (ms.Length % 4 != 0) w.Write((byte)0);
                w.Seek(4, SeekOrigin.Begin); w.Write((int)ms.Length);
                w.Flush();
                return ms.ToArray();
            }
        }

        // An inline picture as Word's page metafiles draw it: an EMF+ block with the image object (the picture's
        // own file as compressed bitmap data), DrawImage over the picture's box, and GetDC for the GDI records after it.
        static byte[] PictureRecord(float x, float y, PicM pic)
        {
            int width, height;
            using (var img = System.Drawing.Image.FromStream(new MemoryStream(pic.Data))) { width = img.Width; height = img.Height; }
            int data = (28 + pic.Data.Length + 3) & ~3;
            return Record(70, w =>
            {
                w.Write(4 + 12 + data + 52 + 12); w.Write(0x2B464D45);                              // EMR_COMMENT, "EMF+"
                w.Write((ushort)0x4008); w.Write((ushort)(5 << 8)); w.Write(12 + data); w.Write(data); // EmfPlusObject: image 0
                w.Write(unchecked((int)0xDBC01002)); w.Write(1);                                      // EmfPlusImage: bitmap
                w.Write(width); w.Write(height); w.Write(0); w.Write(0); w.Write(1);                 // EmfPlusBitmap: compressed
                w.Write(pic.Data); w.Write(new byte[data - 28 - pic.Data.Length]);
                w.Write((ushort)0x401A); w.Write((ushort)0); w.Write(52); w.Write(40);               // EmfPlusDrawImage of image 0
                w.Write(1); w.Write(2);                                                               // no image attributes, pixels
                w.Write(0f); w.Write(0f); w.Write((float)width); w.Write((float)height);
                w.Write(x); w.Write(y); w.Write(pic.W); w.Write(pic.H);
                w.Write((ushort)0x4004); w.Write((ushort)0); w.Write(12); w.Write(0);               // EmfPlusGetDC
            });
        }

        static byte[] FontRecord(int handle, RunFmt f)
        {
            return Record(82, w =>   // EMR_EXTCREATEFONTINDIRECTW with a plain LOGFONTW
            {
                w.Write(handle);
                w.Write(-(int)Math.Round(f.Size)); w.Write(0); w.Write(0); w.Write(0); w.Write(f.Bold ? 700 : 400);
                w.Write((byte)(f.Italic ? 1 : 0)); w.Write((byte)0); w.Write((byte)0); w.Write((byte)1);
                w.Write((byte)0); w.Write((byte)0); w.Write((byte)0); w.Write((byte)0);
                var name = new byte[64];
                Encoding.Unicode.GetBytes(f.Name.Length > 31 ? f.Name.Substring(0, 31) : f.Name).CopyTo(name, 0);
                w.Write(name);
            });
        }

        static byte[] TextRecord(float x, float y, string text)
        {
            int n = text.Length, left = (int)x, top = (int)y, right = left + (int)(n * CharW), bottom = top + (int)LineH;
            int offString = 76, offDx = offString + ((n * 2 + 3) & ~3);
            return Record(84, w =>   // EMR_EXTTEXTOUTW
            {
                w.Write(left); w.Write(top); w.Write(right); w.Write(bottom);   // rclBounds
                w.Write(1); w.Write(1f); w.Write(1f);                          // GM_COMPATIBLE, scales
                w.Write(left); w.Write(top); w.Write(n); w.Write(offString);   // reference point, chars
                w.Write(0); w.Write(left); w.Write(top); w.Write(right); w.Write(bottom); w.Write(offDx);
                w.Write(Encoding.Unicode.GetBytes(text));
                if ((n * 2) % 4 != 0) w.Write((short)0);
                for (int i = 0; i < n; i++) w.Write((int)CharW);
            });
        }
    }
}
