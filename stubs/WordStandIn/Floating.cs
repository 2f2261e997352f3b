// Word stand-in (host program, not a Word rebuild): floating shapes (wp:anchor drawings) with their position,
// size, wrapping and alt text; the page rectangle (wdShapeRectangle) each one gives on its anchor's page, and the
// Shape objects callers reach through Document.Shapes and Range.ShapeRange.
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using WRangeType = Microsoft.Office.Interop.Word.Range;

namespace WordStandIn
{
    internal class FloatM : Span { public string Alt = ""; public float Left, Top, W, H; public WdWrapType Wrap; public int Id; public bool Picture; }

    internal partial class DocModel
    {
        /// <summary>A wp:anchor drawing anchored at the current position: offsets (from the page, else the margins), extent, wrapping.</summary>
        void ReadFloat(Story st, OpenXmlElement anchor)
        {
            var ext = Child(anchor, "extent"); var docPr = Child(anchor, "docPr");
            st.Floats.Add(new FloatM
            {
                Start = st.Sb.Length, End = st.Sb.Length, Id = st.Floats.Count + 1, Alt = (docPr == null ? null : Attr(docPr, "descr")) ?? "",
                W = ext == null ? 72 : long.Parse(Attr(ext, "cx")) / 12700f, H = ext == null ? 72 : long.Parse(Attr(ext, "cy")) / 12700f,
                Left = Offset(Child(anchor, "positionH"), MLeft), Top = Offset(Child(anchor, "positionV"), MTop),
                Picture = anchor.Descendants().Any(d => d.LocalName == "pic"),
                Wrap = Child(anchor, "wrapSquare") != null ? WdWrapType.wdWrapSquare : Child(anchor, "wrapTight") != null ? WdWrapType.wdWrapTight
                     : Child(anchor, "wrapThrough") != null ? WdWrapType.wdWrapThrough : Child(anchor, "wrapTopAndBottom") != null ? WdWrapType.wdWrapTopBottom
                     : Attr(anchor, "behindDoc") == "1" ? WdWrapType.wdWrapBehind : WdWrapType.wdWrapNone
            });
        }

        static float Offset(OpenXmlElement position, float margin)
        {
            var offset = Child(position, "posOffset");
            float points = offset == null ? 0 : long.Parse(offset.InnerText) / 12700f;
            // Any relativeFrom other than page, such as column, paragraph or character, is
            // measured from the margin here, where Word measures from the named reference.
            return Attr(position, "relativeFrom") == "page" ? points : margin + points;
        }
    }

    internal partial class Layout
    {
        /// <summary>Each floating shape of the main text gives a shape rectangle on its anchor's page, after the text rectangles.</summary>
        void AddFloats(Story main)
        {
            foreach (var f in main.Floats)
            {
                var line = main.Length == 0 ? null : main.CharLine[Math.Min(f.Start, main.Length - 1)];
                Pages[Math.Max(0, Math.Min(line?.Page ?? 1, Pages.Count) - 1)].Rects.Add(new RectM { Story = main, Start = f.Start, End = f.Start, Left = f.Left, Top = f.Top, Width = f.W, Height = f.H, Float = f });
            }
        }
    }

    public class WShape : Shape
    {
        readonly WDocument doc; readonly Story s; readonly FloatM f;
        internal WShape(WDocument d, Story st, FloatM fl) { doc = d; s = st; f = fl; }
        public int ID => f.Id;
        public WRangeType Anchor => doc.R(s, f.Start, f.Start);
        public MsoShapeType Type => f.Picture ? MsoShapeType.msoPicture : MsoShapeType.msoAutoShape;
        public string AlternativeText { get { return f.Alt; } set { f.Alt = value ?? ""; } }
        public TextFrame TextFrame => null;
        public TextFrame2 TextFrame2 => null;
        public float Left { get { return f.Left; } set { f.Left = value; } }
        public float Top { get { return f.Top; } set { f.Top = value; } }
        public float Width { get { return f.W; } set { f.W = value; } }
        public float Height { get { return f.H; } set { f.H = value; } }
        public WrapFormat WrapFormat => new WWrapFormat(f);
        /// <summary>
        /// Ignores Replace and selects the anchor's position, where Word selects the shape itself.
        /// </summary>
        public void Select(ref object Replace) { ((WRange)Anchor).Select(); }
    }

    public class WWrapFormat : WrapFormat
    {
        readonly FloatM f;
        internal WWrapFormat(FloatM fl) { f = fl; }
        public WdWrapType Type { get { return f.Wrap; } set { f.Wrap = value; } }
    }

    /// <summary>The floating shapes anchored in a range.</summary>
    public class WShapeRange : Coll<Shape>, ShapeRange
    {
        internal WShapeRange(IEnumerable<Shape> shapes) : base(shapes) { }
        Shape First => Items.FirstOrDefault();
        public WRangeType Anchor => First?.Anchor;
        public MsoShapeType Type => Count == 1 ? First.Type : MsoShapeType.msoShapeTypeMixed;
        public TextFrame TextFrame => null;
        public TextFrame2 TextFrame2 => null;
        public float Left { get { return First?.Left ?? 0; } set { foreach (var x in Items) x.Left = value; } }
        public float Top { get { return First?.Top ?? 0; } set { foreach (var x in Items) x.Top = value; } }
        public WrapFormat WrapFormat => First?.WrapFormat;
        public string AlternativeText { get { return First?.AlternativeText ?? ""; } set { foreach (var x in Items) x.AlternativeText = value; } }
        public void Select(ref object Replace) { First?.Select(ref Replace); }
    }
}
