// PowerPoint stand-in: a shape's text (paragraphs joined by "\r", runs with their font and hyperlink), laid out by a
// fixed metric (one line per paragraph, line height 1.2 x font size, character width 0.5 x font size), and the text
// ranges over it: PowerPoint's TextRange and Office's TextRange2 in one class. As in PowerPoint, Start is 1-based and
// an index past the last paragraph/run/line/character gives an empty range at the end.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using O = Microsoft.Office.Core;
using PP = Microsoft.Office.Interop.PowerPoint;

namespace PowerPointStandIn
{
    class RunProps
    {
        public string Font = "Calibri";
        public float Size = 18;
        public bool Bold, Italic, Outline;
        public int Rgb;
        public O.MsoFillType FillType = O.MsoFillType.msoFillSolid;
        public O.MsoLanguageID Lang = O.MsoLanguageID.msoLanguageIDEnglishUS;
        public Link Link;
    }

    class Run
    {
        public int Start, Length;
        public RunProps Props;
    }

    class Para
    {
        public int Start, Length, Level = 1, BulletChar;
        public PP.PpBulletType Bullet;
        public PP.PpNumberedBulletStyle Style = PP.PpNumberedBulletStyle.ppBulletArabicPeriod;
        public string BulletFont = "";
        public float SpaceBefore, Size = 18;
    }

    class TextBody
    {
        internal readonly ShapeImpl Owner;
        internal string Text = "";
        internal readonly List<Para> Paras = new List<Para>();
        internal readonly List<Run> Runs = new List<Run>();
        internal float MarginTop = 3.6f, MarginLeft = 7.2f;
        internal O.MsoTextOrientation Orientation = O.MsoTextOrientation.msoTextOrientationHorizontal;

        public TextBody(ShapeImpl owner) { Owner = owner; }

        internal TextRangeImpl All() => new TextRangeImpl(this, 0, Text.Length, 1);

        internal RunProps RunAt(int pos)
            => (Runs.FirstOrDefault(r => pos >= r.Start && pos < r.Start + r.Length) ?? Runs.LastOrDefault())?.Props ?? new RunProps();

        internal Para ParaAt(int pos) => Paras.LastOrDefault(p => p.Start <= pos) ?? Paras[0];

        internal float LineTop(Para p)
        {
            float y = Owner.Top + MarginTop;
            foreach (var q in Paras)
            {
                y += q.SpaceBefore;
                if (q == p)
                    break;
                y += q.Size * 1.2f;
            }
            return y;
        }

        internal float LineLeft(Para p) => Owner.Left + MarginLeft + (p.Level - 1) * 27f;
    }

    class TextRangeImpl : PP.TextRange, O.TextRange2, PP.Font, PP.ParagraphFormat, PP.BulletFormat, O.Font2,
        O.FillFormat2, O.LineFormat2, O.ParagraphFormat2, O.BulletFormat2
    {
        readonly TextBody body;
        readonly int start, length;
        string fontName;

        public TextRangeImpl(TextBody body, int start, int length, int count)
        {
            this.body = body;
            this.start = start;
            this.length = length;
            Count = count;
        }

        RunProps Props => body.RunAt(start);
        Para Par => body.ParaAt(start);

        /// <summary>Setting replaces the range's text; the run and paragraph it starts in take the new text.</summary>
        public string Text
        {
            get => body.Text.Substring(start, length);
            set
            {
                int end = start + length, d = value.Length - length;
                int Map(int pos) => pos >= end ? pos + d : pos > start ? start + value.Length : pos;
                body.Text = body.Text.Remove(start, length).Insert(start, value);
                foreach (var r in body.Runs)
                    (r.Start, r.Length) = (Map(r.Start), Map(r.Start + r.Length) - Map(r.Start));
                foreach (var p in body.Paras)
                    (p.Start, p.Length) = (Map(p.Start), Map(p.Start + p.Length) - Map(p.Start));
                if (body.Runs.Count > 1)
                    body.Runs.RemoveAll(r => r.Length == 0);
                body.Owner.Owner.Slide.Presentation.Saved = O.MsoTriState.msoFalse;
            }
        }
        public int Start => start + 1;
        public int Length => length;
        public int Count { get; }

        IEnumerable<(int s, int l)> Clip(IEnumerable<(int s, int l)> items)
        {
            foreach (var (s, l) in items)
            {
                int a = Math.Max(s, start), b = Math.Min(s + l, start + length);
                if (b > a || l == 0 && s >= start && s <= start + length)
                    yield return (a, Math.Max(b - a, 0));
            }
        }

        /// <summary>Items Start..Start+Length-1 (1-based); Start -1 means all of them.</summary>
        TextRangeImpl Pick(IEnumerable<(int s, int l)> all, int first, int count)
        {
            var items = Clip(all).ToList();
            if (first == -1)
                return new TextRangeImpl(body, start, length, items.Count);
            first = Math.Max(first, 1);
            count = Math.Max(count, 1);
            if (first > items.Count)
                return new TextRangeImpl(body, start + length, 0, 0);
            int last = Math.Min(first + count - 1, items.Count);
            int a = items[first - 1].s, b = items[last - 1].s + items[last - 1].l;
            return new TextRangeImpl(body, a, b - a, last - first + 1);
        }

        IEnumerable<(int, int)> ParaItems => body.Paras.Select(p => (p.Start, p.Length));
        public PP.TextRange Paragraphs(int Start, int Length) => Pick(ParaItems, Start, Length);
        public PP.TextRange Lines(int Start, int Length) => Pick(ParaItems, Start, Length);
        public PP.TextRange Runs(int Start, int Length) => Pick(body.Runs.Select(r => (r.Start, r.Length)), Start, Length);
        public PP.TextRange Characters(int Start, int Length)
            => Pick(Enumerable.Range(start, length).Select(i => (i, 1)), Start, Length);
        public O.TextRange2 this[int Index] => Pick(ParaItems, Index, 1);
        public O.TextRange2 get_Runs(int Start, int Length) => (O.TextRange2)Runs(Start, Length);
        public IEnumerator GetEnumerator() => Enumerable.Range(1, Clip(ParaItems).Count()).Select(i => this[i]).GetEnumerator();

        /// <summary>
        /// Select selects the whole owning shape in this stub. PowerPoint selects just the
        /// characters of the range.
        /// </summary>
        public void Select()
        {
            if (body.Owner.Owner?.Slide != null)
                body.Owner.Select(O.MsoTriState.msoTrue);
        }

        // Bounds by the fixed metric, in slide coordinates.
        (float l, float t, float r, float b) Bounds()
        {
            float l = float.MaxValue, t = float.MaxValue, r = float.MinValue, b = float.MinValue;
            foreach (var p in body.Paras)
            {
                int a = Math.Max(p.Start, start), e = Math.Min(p.Start + p.Length, start + length);
                if (e <= a && !(p == body.ParaAt(start)))
                    continue;
                e = Math.Max(e, a);
                while (e > a && (body.Text[e - 1] == '\r' || body.Text[e - 1] == '\v'))
                    e--;
                float x = body.LineLeft(p) + (a - p.Start) * p.Size * 0.5f, y = body.LineTop(p);
                l = Math.Min(l, x); t = Math.Min(t, y);
                r = Math.Max(r, x + (e - a) * p.Size * 0.5f); b = Math.Max(b, y + p.Size * 1.2f);
            }
            return (l, t, r, b);
        }

        public float BoundLeft => Bounds().l;
        public float BoundTop => Bounds().t;
        public float BoundWidth => Bounds().r - Bounds().l;
        public float BoundHeight => Bounds().b - Bounds().t;

        public int IndentLevel => Par.Level;
        public O.MsoLanguageID LanguageID => Props.Lang;
        public PP.ActionSettings ActionSettings => new Actions(Props.Link);

        // Font
        public PP.Font Font => this;
        /// <summary>
        /// Setting Name only changes what this range object reports, and the runs keep their own
        /// font. PowerPoint applies the new font to the text itself.
        /// </summary>
        public string Name { get => fontName ?? Props.Font; set => fontName = value; }
        public float Size => Props.Size;
        public O.MsoTriState Bold => Reader.Tri(Props.Bold);
        public O.MsoTriState Italic => Reader.Tri(Props.Italic);
        public PP.ColorFormat Color => new Rgb(Props.Rgb);
        O.Font2 O.TextRange2.Font => this;
        public O.FillFormat2 Fill => this;
        public O.LineFormat2 Line => this;
        public O.MsoFillType Type => Props.FillType;
        public O.ColorFormat2 ForeColor => new Rgb(Props.Rgb);
        O.MsoTriState O.LineFormat2.Visible => Reader.Tri(Props.Outline);

        // Paragraph format and bullet
        public PP.ParagraphFormat ParagraphFormat => this;
        O.ParagraphFormat2 O.TextRange2.ParagraphFormat => this;
        public PP.BulletFormat Bullet => this;
        O.BulletFormat2 O.ParagraphFormat2.Bullet => this;
        public float SpaceBefore => Par.SpaceBefore;
        PP.PpBulletType PP.BulletFormat.Type => Par.Bullet;
        public O.MsoTriState Visible => Reader.Tri(Par.Bullet != PP.PpBulletType.ppBulletNone);
        public PP.PpNumberedBulletStyle Style => Par.Style;
        public int Character => Par.BulletChar;
        PP.Font PP.BulletFormat.Font => new TextRangeImpl(body, start, length, 1) { fontName = Par.BulletFont };
    }
}
