/*
 * Reads an EMF+ path gradient brush record into named attributes, then on demand turns it into a
 * bitmap-filled PDF pattern. The constructor reads the flags, wrap mode, center color and point,
 * surrounding colors, boundary and optional data in that order and stores each under a string key.
 * Select builds the pattern once, caches it in m_brushPattern and sets it as the fill: on OW when
 * CB is the same object as OW.DirectContent, otherwise on CB. CreatePattern rebuilds a GDI+
 * PathGradientBrush from the stored attributes, paints it into a bitmap, encodes it as JPEG and
 * places it in the pattern cell.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    class EmfPlusPathGradientBrushData : EmBaseObject
    {
        /// <summary>
        /// Stays null until the first Select, which builds it; later Select calls reuse it.
        /// </summary>
        PdfPatternPainter m_brushPattern = null;

        public EmfPlusPathGradientBrushData(EMFXmlWriter parent, string name) : base(parent, name)
        {
            // The Get calls take no offset, so the order of the reads below follows the record's
            // field layout.
            uint BrushDataFlags = GetUINT32();
            // Collects the set flag names, space separated, in the order of the checks below;
            // flags Path and Transform give "BrushDataPath BrushDataTransform ".
            string str = "";
            if(IsContains(BrushDataFlags, enBrushDataFlags.BrushDataBlendFactorsH))
            {
                str += "BrushDataBlendFactorsH ";
            }
            if (IsContains(BrushDataFlags, enBrushDataFlags.BrushDataBlendFactorsV))
            {
                str += "BrushDataBlendFactorsV ";
            }
            if (IsContains(BrushDataFlags, enBrushDataFlags.BrushDataDoNotTransform))
            {
                str += "BrushDataDoNotTransform ";
            }
            if (IsContains(BrushDataFlags, enBrushDataFlags.BrushDataFocusScales))
            {
                str += "BrushDataFocusScales ";
            }
            if (IsContains(BrushDataFlags, enBrushDataFlags.BrushDataIsGammaCorrected))
            {
                str += "BrushDataIsGammaCorrected ";
            }
            if (IsContains(BrushDataFlags, enBrushDataFlags.BrushDataPath))
            {
                str += "BrushDataPath ";
            }
            if (IsContains(BrushDataFlags, enBrushDataFlags.BrushDataPresetColors))
            {
                str += "BrushDataPresetColors ";
            }
            if (IsContains(BrushDataFlags, enBrushDataFlags.BrushDataTransform))
            {
                str += "BrushDataTransform ";
            }
            // CreatePattern reads the numeric flags back from BrushDataFlagsID; the name string is
            // only descriptive.
            this["BrushDataFlagsID"] = BrushDataFlags;
            this["BrushDataFlags"] = str;
            AddEnumAttribute("WrapMode", (enWrapMode)GetInt32());
            this["CenterColor"] = new EmfPlusARGB(this, "CenterColor");
            this["CenterPointF"] = new EmfPlusPointF(this, "CenterPointF");
            // Each surrounding color is stored under a numbered key; a count of zero stores none,
            // and CreatePattern then builds an empty color array.
            uint Count = GetUINT32();
            this["SurroundingColorCount"] = Count;
            for (int i = 0; i < Count; i++)
            {
                this["SurroundingColor" + i.ToString()] = new EmfPlusARGB(this, "SurroundingColor" + i.ToString());
            }
            // CreatePattern branches on the same flag to read the boundary back, so both places
            // must agree on which boundary type is stored.
            if (IsContains(BrushDataFlags, enBrushDataFlags.BrushDataPath))
            {
                this["BoundaryData"] = new EmfPlusBoundaryPathData(this, "BoundaryData");
            }
            else
            {
                this["BoundaryData"] = new EmfPlusBoundaryPointData(this, "BoundaryData");
            }
            this["OptionalData"] = new EmfPlusPathGradientBrushOptionalData(this, "OptionalData");
        }

        public override void Select()
        {
            // Runs only while no pattern is cached.
            if (m_brushPattern == null)
            {
                CreatePattern();
            }
            if (m_brushPattern != null)
            {
                if (CB == OW.DirectContent)
                {
                    OW.SetPatternFill(m_brushPattern);
                }
                else
                {
                    CB.SetPatternFill(m_brushPattern);
                }
            }
        }
        void CreatePattern()
        {
            float pageWidth = 0;  //Pattern width of page coordinates
            float pageHeight = 0; //Pattern height of page coordinates
            float pageX = 0;      //Pattern x of page coordinates
            float pageY = 0;      //Pattern y of page coordinates
            PathGradientBrush PGBrush = null;
            ColorBlend CBlend = new ColorBlend();

            uint Flags = GetUINT32Attribute("BrushDataFlagsID");
            if (IsContains(Flags, enBrushDataFlags.BrushDataPath))
            {
                // With a path boundary, the transformed path's bounding box becomes the pattern
                // area.
                EmfPlusPath path = (GetGrandChild("EmfPlusPath") as EmfPlusPath);

                PGBrush = new PathGradientBrush(path.GraphicsPathTrans);

                pageX = path.BoundingBoxLeftTrans;
                pageY = path.BoundingBoxTopTrans;
                pageWidth = path.BoundingBoxWidthTrans;
                pageHeight = path.BoundingBoxHeightTrans;
            }
            else
            {
                EmfPlusBoundaryPointData boundaryData = this["BoundaryData"] as EmfPlusBoundaryPointData;
                int pointCount = boundaryData.GetInt32Attribute("BoundaryPointCount");
                PointF[] points = new PointF[pointCount];
                // The minima start at MaxValue and the maxima at MinValue so the first point sets
                // them; points (2,3), (10,3), (6,9) give origin (2,3), width 8 and height 6.
                float minX = Single.MaxValue, maxX = Single.MinValue;
                float minY = Single.MaxValue, maxY = Single.MinValue;
                for (int i = 0; i < pointCount; i++)
                {
                    EmfPlusPointF p = boundaryData["BoundaryPointData" + i.ToString()] as EmfPlusPointF;
                    points[i] = new PointF(p.X, p.Y);
                    minX = Math.Min(p.X, minX);
                    maxX = Math.Max(p.X, maxX);
                    minY = Math.Min(p.Y, minY);
                    maxY = Math.Max(p.Y, maxY);
                }
                WrapMode mode = (WrapMode)GetUINT32Attribute("WrapModeID");
                PGBrush = new PathGradientBrush(points, mode);
                pageX = minX;
                pageY = minY;
                pageWidth = maxX - minX;
                pageHeight = maxY - minY;
            }
            EmfPlusPathGradientBrushOptionalData options = this["OptionalData"] as EmfPlusPathGradientBrushOptionalData;

            if (IsContains(Flags, enBrushDataFlags.BrushDataTransform))
            {
                PGBrush.Transform = (options["TransformMatrix"] as EmfPlusTransformMatrix).GDIMatrix;
            }
            
            bool bPresetColors = IsContains(Flags, enBrushDataFlags.BrushDataPresetColors);
            bool bBlendFactorsH = IsContains(Flags, enBrushDataFlags.BrushDataBlendFactorsH);
            // Preset colors and horizontal blend factors are applied only when exactly one of them
            // is flagged; with both set, neither is applied, and vertical blend factors are not
            // read here.
            if (bPresetColors || bBlendFactorsH)
            {
                if (bPresetColors && !bBlendFactorsH)
                {
                    CBlend.Colors = (options["BlendPattern"] as EmfPlusBlendColors).BlendColors;
                    CBlend.Positions = (options["BlendPattern"] as EmfPlusBlendColors).BlendPositions;
                    PGBrush.InterpolationColors = CBlend;
                }
                else if ( !bPresetColors & bBlendFactorsH)
                {
                    PGBrush.Blend = new Blend() { Factors = (options["BlendPattern"] as EmfPlusBlendFactors).BelndFactors, Positions = (options["BlendPattern"] as EmfPlusBlendFactors).GetFloatArrayAttribute("BlendPositions") };
                }
            }
            if (IsContains(Flags, enBrushDataFlags.BrushDataFocusScales))
            {
                PGBrush.FocusScales = (options["FocusScaleData"] as EmfPlusFocusScaleData).FocusScalePoint;
            }
            // Center color, center point and surrounding colors are set after any transform, blend
            // and focus scales.
            PGBrush.CenterColor = (this["CenterColor"] as EmfPlusARGB).ARBGColor;
            PGBrush.CenterPoint = (this["CenterPointF"] as EmfPlusPointF).PointTrans;
            int surroundingColorCount = GetInt32Attribute("SurroundingColorCount");
            System.Drawing.Color[] surroundingColor = new System.Drawing.Color[surroundingColorCount];
            for (int i = 0; i < surroundingColorCount; i++)
            {
                surroundingColor[i] = (this["SurroundingColor" + i.ToString()] as EmfPlusARGB).
                    ARBGColor;
            }
            PGBrush.SurroundColors = surroundingColor;
            // Width and height equal the page size, so scaleX and scaleY work out to 1 and the
            // brush transform is unchanged in scale.
            float width = pageWidth;
            float height = pageHeight;
            // The cast truncates, so an 8.7-unit wide area gives an 8-pixel bitmap while the fill
            // below still spans 8.7 units.
            Bitmap bmp = new Bitmap((int)width, (int)height, PixelFormat.Format24bppRgb);
            Graphics G = System.Drawing.Graphics.FromImage(bmp);
            float scaleX = width / pageWidth;
            float scaleY = height / pageHeight;
            PGBrush.ScaleTransform(scaleX, scaleY);
            // The 24-bit bitmap has no alpha, so it is painted white first and any area the brush
            // leaves unfilled shows white.
            G.FillRectangle(System.Drawing.Brushes.White, 0f, 0f, width, height);
            // Shifting by the area's top-left corner makes the fill at (pageX, pageY) land at the
            // bitmap origin.
            G.TranslateTransform(-pageX, -pageY);
            G.FillRectangle(PGBrush, pageX, pageY, width, height);
            // The brush and Graphics are released here; the bitmap is kept until it has been
            // encoded.
            try { PGBrush?.Dispose(); } catch {}
            try { G?.Dispose(); } catch { }
            // Picks the same target as Select, OW when CB is OW.DirectContent, otherwise CB.
            if(CB == OW.DirectContent)
            {
                m_brushPattern = OW.CreatePattern(width, height);
            }
            else
            {
                m_brushPattern = CB.CreatePattern(width, height);
            }
            
            // The bitmap is encoded as JPEG bytes before being turned into a pattern image.
            iTextSharp.text.Image img = iTextSharp.text.Image.GetInstance(bmp.ToEncodedBytes(ImageFormat.Jpeg));
            try { bmp?.Dispose(); } catch { }
            img.SetAbsolutePosition(0, 0);

            float patternWidth = pageWidth;
            float patternHeight = pageHeight;
            // These ratios are 1 because width and height were copied from the page size.
            float wTrans = patternWidth / width;
            float hTrans = patternHeight / height;

            // The area origin is converted in place by GSObject.Transform before it becomes the
            // pattern's offset.
            GSObject.Transform(ref pageX, ref pageY);

            // The pattern matrix places the cell at the converted origin, and the image,
            // positioned at (0,0), is stretched to fill the whole cell.
            m_brushPattern.SetPatternMatrix(wTrans, 0, 0, hTrans, pageX, pageY);
            m_brushPattern.AddImage(img, patternWidth, 0, 0, patternHeight, 0, 0);
        }
    }
}
