/*
 * Parses an EMF+ path gradient brush record in the constructor and stores its flags, wrap mode,
 * centre colour and point, surrounding colours, boundary data and optional data as named
 * attributes. Select builds a PDF pattern from those attributes on first use, then sets it as the
 * fill. CreatePattern rebuilds a GDI+ PathGradientBrush, paints it into a bitmap 125 pixels wide,
 * and wraps that bitmap in an iTextSharp pattern that the graphic state positions and scales on
 * the page.
 */
using System;
using System.Linq;
using iTextSharp.text.pdf;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
	class EmfPlusPathGradientBrushData : EmBaseObject
	{
		/// <summary>
		/// Cached pattern, null until the first Select builds it and reused after that.
		/// </summary>
		private PdfPatternPainter m_brushPattern;

		public EmfPlusPathGradientBrushData(EMFXmlWriter parent, string name)
			: base(parent, name)
		{
			// Fields are read one after another, so the order of the reads below must match the
			// record layout.
			uint BrushDataFlags = GetUINT32();

			// str holds a readable list of the set flag names, each followed by a space. The raw
			// value is kept in BrushDataFlagsID for CreatePattern.
			string str = "";
			if (IsContains(BrushDataFlags, enBrushDataFlags.BrushDataBlendFactorsH))
				str += "BrushDataBlendFactorsH ";

			if (IsContains(BrushDataFlags, enBrushDataFlags.BrushDataBlendFactorsV))
				str += "BrushDataBlendFactorsV ";

			if (IsContains(BrushDataFlags, enBrushDataFlags.BrushDataDoNotTransform))
				str += "BrushDataDoNotTransform ";

			if (IsContains(BrushDataFlags, enBrushDataFlags.BrushDataFocusScales))
				str += "BrushDataFocusScales ";

			if (IsContains(BrushDataFlags, enBrushDataFlags.BrushDataIsGammaCorrected))
				str += "BrushDataIsGammaCorrected ";

			if (IsContains(BrushDataFlags, enBrushDataFlags.BrushDataPath))
				str += "BrushDataPath ";

			if (IsContains(BrushDataFlags, enBrushDataFlags.BrushDataPresetColors))
				str += "BrushDataPresetColors ";

			if (IsContains(BrushDataFlags, enBrushDataFlags.BrushDataTransform))
				str += "BrushDataTransform ";
			
            this["BrushDataFlagsID"] = BrushDataFlags;
			this["BrushDataFlags"] = str;
			AddEnumAttribute("WrapMode", (enWrapMode)GetInt32());
			this["CenterColor"] = new EmfPlusARGB(this, "CenterColor");
			this["CenterPointF"] = new EmfPlusPointF(this, "CenterPointF");

			// Each surrounding colour is stored as SurroundingColor0, SurroundingColor1 and so on,
			// and CreatePattern reads them back by the same names.
			uint nSurrColorNum = GetUINT32();
			this["SurroundingColorCount"] = nSurrColorNum;

			for (int i = 0; i < nSurrColorNum; i++)
				this["SurroundingColor" + i.ToString()] = new EmfPlusARGB(this, "SurroundingColor" + i.ToString());

			// The BrushDataPath flag chooses the boundary form: a path object or a list of points.
			if (IsContains(BrushDataFlags, enBrushDataFlags.BrushDataPath))
				this["BoundaryData"] = new EmfPlusBoundaryPathData(this, "BoundaryData");
			else
				this["BoundaryData"] = new EmfPlusBoundaryPointData(this, "BoundaryData");

			this["OptionalData"] = new EmfPlusPathGradientBrushOptionalData(this, "OptionalData");
		}

		/// <summary>
		/// The pattern is built lazily, so later selections reuse it without repainting the bitmap.
		/// </summary>
		public override void Select()
		{
			if (m_brushPattern == null)
				CreatePattern();

			if (m_brushPattern != null)
				CB.SetPatternFill(m_brushPattern);
		}

		private void CreatePattern()
		{
			float bitmapWidth = 0f;
			float bitmapHeight = 0f;
			float x = 0f;
			float y = 0f;

			PathGradientBrush pgBrush = null;

			uint nBrushFlags = GetUINT32Attribute("BrushDataFlagsID");
			if (IsContains(nBrushFlags, enBrushDataFlags.BrushDataPath))
			{
				// In the path form, the bitmap covers the path's bounding box.
				EmfPlusPath path = GetGrandChild("EmfPlusPath") as EmfPlusPath;

				pgBrush = new PathGradientBrush(path.GraphicsPath);
                x = path.BoundingBoxLeft;
                y = path.BoundingBoxTop;
                bitmapWidth = path.BoundingBoxWidth;
				bitmapHeight = path.BoundingBoxHeight; ;
			}
			else
			{
				EmfPlusBoundaryPointData boundaryData = this["BoundaryData"] as EmfPlusBoundaryPointData;
				int nPointNum = boundaryData.GetInt32Attribute("BoundaryPointCount");
				PointF[] arPoints = new PointF[nPointNum];

				// The bounds start at opposite extremes so the first point sets them. For example,
				// points (10,20), (50,5) and (30,40) give left 10, right 50, top 5 and bottom 40,
				// which is width 40 and height 35.
				float nBoundingBoxRight = float.MinValue;
				float nBoundingBoxLeft = float.MaxValue;
				float nBoundingBoxBottom = float.MinValue;
				float nBoundingBoxTop = float.MaxValue;

				for (int i = 0; i < nPointNum; i++)
				{
					EmfPlusPointF ptF = boundaryData["BoundaryPointData" + i.ToString()] as EmfPlusPointF;
					arPoints[i] = new PointF(ptF.X, ptF.Y);
					nBoundingBoxLeft = Math.Min(ptF.X, nBoundingBoxLeft);
					nBoundingBoxRight = Math.Max(ptF.X, nBoundingBoxRight);
					nBoundingBoxTop = Math.Min(ptF.Y, nBoundingBoxTop);
					nBoundingBoxBottom = Math.Max(ptF.Y, nBoundingBoxBottom);
				}

				WrapMode eWrapMode = (WrapMode)GetUINT32Attribute("WrapModeID");

				pgBrush = new PathGradientBrush(arPoints, eWrapMode);
				x = nBoundingBoxLeft;
				y = nBoundingBoxTop;
				bitmapWidth = nBoundingBoxRight - nBoundingBoxLeft;
				bitmapHeight = nBoundingBoxBottom - nBoundingBoxTop;
			}

			pgBrush.CenterColor = (this["CenterColor"] as EmfPlusARGB).ARBGColor;
			pgBrush.CenterPoint = (this["CenterPointF"] as EmfPlusPointF).Point;

			int nSurrColorNum = GetInt32Attribute("SurroundingColorCount");
			Color[] arColorSurrounds = new Color[nSurrColorNum];
			for (int i = 0; i < nSurrColorNum; i++)
				arColorSurrounds[i] = (this["SurroundingColor" + i.ToString()] as EmfPlusARGB).ARBGColor;

			pgBrush.SurroundColors = arColorSurrounds;

			EmfPlusPathGradientBrushOptionalData optionalData = this["OptionalData"] as EmfPlusPathGradientBrushOptionalData;

			if (IsContains(nBrushFlags, enBrushDataFlags.BrushDataTransform))
			{
				EmfPlusTransformMatrix mat = (optionalData["TransformMatrix"] as EmfPlusTransformMatrix);
				pgBrush.Transform = mat.GDIMatrix;
			}

			bool bPresetColors = IsContains(nBrushFlags, enBrushDataFlags.BrushDataPresetColors);
			// Only the horizontal blend-factor flag is checked. When preset colours and blend
			// factors are both set, neither is applied.
			bool bBlendFactors = IsContains(nBrushFlags, enBrushDataFlags.BrushDataBlendFactorsH);

            if (bPresetColors || bBlendFactors)
            {
                if (bPresetColors && !bBlendFactors)
                {
                    ColorBlend blend = new ColorBlend();

                    blend.Colors = (optionalData["BlendPattern"] as EmfPlusBlendColors).BlendColors;
                    blend.Positions = (optionalData["BlendPattern"] as EmfPlusBlendColors).BlendPositions;

                    pgBrush.InterpolationColors = blend;
                }
                else if (!bPresetColors & bBlendFactors)
                    pgBrush.Blend = new Blend() { Factors = (optionalData["BlendPattern"] as EmfPlusBlendFactors).BelndFactors, Positions = (optionalData["BlendPattern"] as EmfPlusBlendFactors).GetFloatArrayAttribute("BlendPositions") };
            }

			if (IsContains(nBrushFlags, enBrushDataFlags.BrushDataFocusScales))
				pgBrush.FocusScales = (optionalData["FocusScaleData"] as EmfPlusFocusScaleData).FocusScalePoint;

			//creaate the pattern. Draw the path based on the points with 0,0 at top left.
			float fPatternWidth = 125f;
			// The height keeps the source aspect ratio. A 40 by 35 box gives 35/40*125 = 109.375,
			// and the bitmap is 125 by 109 after truncation.
			float fPatternHeight = (bitmapHeight / bitmapWidth) * 125;
			//width/height of the bitmap for the pattern
			Bitmap img = new Bitmap((int)fPatternWidth, (int)fPatternHeight, PixelFormat.Format24bppRgb);
			Graphics g = Graphics.FromImage(img);
			

			// These ratios map source units to bitmap pixels. For a width of 40, ratioX is 3.125.
			float ratioX = fPatternWidth / bitmapWidth;
			float ratioY = fPatternHeight / bitmapHeight;

			// Both calls use the default prepend order, so each point is first shifted to put the
			// box's top-left corner at 0,0, then scaled into the bitmap, then passed through any
			// transform from the record.
			pgBrush.ScaleTransform(ratioX, ratioY);
			pgBrush.TranslateTransform(-x, -y);
			g.FillRectangle(pgBrush, 0, 0, fPatternWidth, fPatternHeight);
			m_brushPattern = CB.CreatePattern(fPatternWidth, fPatternHeight);
			iTextSharp.text.Image img1 = iTextSharp.text.Image.GetInstance(img, System.Drawing.Imaging.ImageFormat.Bmp);
			img1.SetAbsolutePosition(0, 0);

			// w and h give the box size in points through VCTM, with no Y flip. The ratios shrink
			// the 125-unit cell to that size. With an identity CTM, no scaling and 96 dpi, a width
			// of 40 becomes 30 points and ratioWidth becomes 0.24.
			float w = GSObject.VTransformX(bitmapWidth);
			float h = GSObject.VTransformY(bitmapHeight);
			float ratioWidth = w / fPatternWidth;
			float ratioHeight = h / fPatternHeight;

            // The top-left corner goes through the full page transform, including the Y flip, and
            // becomes the pattern origin.
            GSObject.Transform(ref x, ref y);
            m_brushPattern.SetPatternMatrix((float)ratioWidth, 0, 0, (float)ratioHeight, (float)x, (float)y);
			// The bitmap fills the whole cell, so each pattern tile is one copy of it.
			m_brushPattern.AddImage(img1, fPatternWidth, 0, 0, fPatternHeight, 0, 0);
		}
	}
}
