/*
 * Turns EMF+ records into named attribute sets and, for the records it handles, into drawing calls
 * on the shared PDF graphics state. Each constructor reads its record body field by field, since
 * the Get calls take no offset and so read in sequence, and pulls small values out of Flags with
 * GetBits3; it stores everything under keys such as "BrushId" or "RectData0". WritePDF later reads
 * those keys back and drives GSObject, which holds the object table, current transform, fill color
 * and save stack. Object records put pens, brushes, paths and regions into that table under an ID
 * from Flags, and drawing records look them up by ID, so an Object record must be written before
 * any record that uses its ID. Several records are only parsed, and their WritePDF returns a fixed
 * value without drawing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using iTextSharp.text.pdf;
using _Statistics=GarsaNex.PAW.EmfParser._Statistics;
using _RecordStatistics=GarsaNex.PAW.EmfParser._Statistics;



namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    /// <summary>
    /// Strokes a stored path with a stored pen. It splits a compound pen into parallel bands.
    /// </summary>
    internal class EmfPlusDrawPath : EmRecord
    {
        public EmfPlusDrawPath(EMFXmlWriter parent)
            : base(parent)
        {
            // The path's table ID is taken from Flags at offset 0, width 8. The pen ID is the only
            // field in the record body.
            this["ObjectId"] = GetBits3(Flags, 0, 8);
            this["PenId"] = GetInt32();
        }

        protected override bool WritePDF()
        {
            // Both lookups go to the EMF+ object table, so the Object records that define this
            // path and pen must already have been written.
            EmfObjects.EmfPlusPath path = this.GSObject.GetMetaObject(this.GetUINT32Attribute("ObjectId"), true) as EmfObjects.EmfPlusPath;
            EmfObjects.EmfPlusPen pen = this.GSObject.GetMetaObject(this.GetUINT32Attribute("PenId"), true) as EmfObjects.EmfPlusPen;
            EmfObjects.EmfPlusBrush penBrush = pen["BrushObject"] as EmfObjects.EmfPlusBrush;
            // A pen whose brush is a solid ARGB color with alpha 0 draws nothing. The method
            // returns before TagAt, so no EndTag is needed to balance it.
            if (penBrush != null && penBrush["BrushData"] is EmfObjects.EmfPlusARGB && (penBrush["BrushData"] as EmfObjects.EmfPlusARGB).Alpha==0){ return true;}
            this.TagAt(path);
            // Pen.Select sets the stroke state first. A fill color already set on GSObject then
            // replaces the stroke RGB.
            pen.Select();
            if (GSObject.currentFillColor != null)
            {
                this.GSObject.SetRGBColorStroke(GSObject.currentFillColor.R, GSObject.currentFillColor.G, GSObject.currentFillColor.B);
            }
            // Compound data is a list of start/end pairs, given as fractions of the pen width.
            // Each pair becomes one band, so the loops below step by 2.
            if (pen.CompnandData != null)
            {
                float[] compounData = pen.CompnandData;
                float penWidth = (pen["PenData"] as EmfObjects.EmfPlusPenData).GetFloatAttribute("PenWidth");
                try
                {
                    EmfObjects.EmfPlusPath.stPathPointInfo[] pointsInfo = path.GetPointsInfo();
                    // A two-point path is treated as a straight segment, and each band is shifted
                    // sideways by its own offset. Any other path is stroked once per band along
                    // the same centerline.
                    if (pointsInfo.Length == 2)
                    {
                        float x1 = pointsInfo[0].X;
                        float y1 = pointsInfo[0].Y;
                        float x2 = pointsInfo[1].X;
                        float y2 = pointsInfo[1].Y;
                        float dx = x2 - x1;
                        float dy = y2 - y1;
                        // fSlope is the segment length. (cosf, sinf) = (-dy, dx) / length is the
                        // unit normal. For (0,0)→(10,0) the normal is (0,1), so the offsets move
                        // the band up or down in y.
                        float fSlope = (float)Math.Sqrt(dx * dx + dy * dy);
                        if (fSlope == 0)
                        {
                            // A zero-length segment would divide by zero. Setting the length to 1
                            // makes cosf and sinf both 0, so every band falls on the same
                            // zero-length line.
                            fSlope = 1.0F;
                        }
                        float cosf = (float)-dy / fSlope;
                        float sinf = (float)dx / fSlope;
                        float linewidth = Math.Abs(this.GSObject.VTransformX(penWidth));
                        for (int i = 0; i < compounData.Length; i += 2)
                        {
                            // The offset is the band's center minus 0.5, in untransformed pen
                            // units. With data [0, 0.3, 0.7, 1] and penWidth 10, the first band
                            // gets offset (0.15 − 0.5) × 10 = −3.5 and the second gets (0.85 −
                            // 0.5) × 10 = 3.5.
                            float offset = (((compounData[i] + compounData[i + 1]) / 2) - 0.5F) * penWidth;
                            // The band thickness uses the pen width after VTransformX. If that
                            // width is 10, each of the two example bands is 0.3 × 10 = 3 wide.
                            float realLineWidth = (compounData[i + 1] - compounData[i]) * linewidth;
                            this.GSObject.SetLineWidth(realLineWidth);
                            this.GSObject.MoveTo(x1 + cosf * offset, y1 + sinf * offset);
                            this.GSObject.LineTo(x2 + cosf * offset, y2 + sinf * offset);
                            this.GSObject.Strock();
                        }
                    }
                    else
                    {
                        float linewidth = Math.Abs(this.GSObject.VTransformX(penWidth));
                        for (int i = 0; i < compounData.Length; i += 2)
                        {
                            float realLineWidth = (compounData[i + 1] - compounData[i]) * linewidth;
                            this.GSObject.SetLineWidth(realLineWidth);
                            // CreatePath rebuilds the whole path for each band because Strock uses
                            // up the current path. Bands drawn this way overlap on the centerline
                            // and differ only in width.
                            path.CreatePath();
                            this.GSObject.Strock();
                        }
                    }
                }
                catch
                {
                    path.CreatePath();
                    this.GSObject.Strock();
                }
            }
            else
            {
                path.CreatePath();
                this.GSObject.Strock();
            }
            // Line caps are drawn after every stroke is done. This step runs for both compound and
            // plain pens.
            pen.DrawCapsForPath(path);
            EndTag();
            return true;
        }
    }

    /// <summary>
    /// Parses a pie outline record: start and sweep angles plus a bounding rectangle. Nothing is
    /// drawn.
    /// </summary>
    internal class EmfPlusDrawPie : EmRecord
    {
        public EmfPlusDrawPie(EMFXmlWriter parent)
            : base(parent)
        {
            // The flag at offset 14 picks an integer rectangle (EmfPlusRect) over a float one
            // (EmfPlusRectF). The value read at offset 0 is discarded.
            bool bS = GetBits3(Flags, 14, 1) == 1;
            GetBits3(Flags, 0, 8);
            // These angles are read as Int32, while EmfPlusFillPie reads its angles with GetFloat.
            this["StartAngle"] = GetInt32();
            this["SweepAngle"] = GetInt32();
            if (bS)
            {
                this["RectData"] = new EmfObjects.EmfPlusRect(this, "RectData");
            }
            else
            {
                this["RectData"] = new EmfObjects.EmfPlusRectF(this, "RectData");
            }
        }

        protected override bool WritePDF()
        {
            return false;
        }
    }

    /// <summary>
    /// Strokes one or more rectangles with a pen taken from the object table.
    /// </summary>
    internal class EmfPlusDrawRects : EmRecord
    {
        public EmfPlusDrawRects(EMFXmlWriter parent)
            : base(parent)
        {
            // The integer-or-float choice for rectangles is stored as "C" and applied to every
            // rectangle. Each rectangle is then stored under "RectData" plus its index, from 0 to
            // Count − 1.
            bool b16 = GetBits3(Flags, 14, 1) == 1;
            this["C"] = b16;
            this["ObjectID"] = GetBits3(Flags, 0, 8);
            uint count = GetUINT32();
            this["Count"] = count;
            for (int i = 0; i < count; i++)
            {
                string name = "RectData" + i.ToString();
                if (b16)
                {
                    this[name] = new EmfObjects.EmfPlusRect(this, name);
                }
                else
                {
                    this[name] = new EmfObjects.EmfPlusRectF(this, name);
                }
            }
        }
        protected override bool WritePDF()
        {
            // The pen is selected once before the loop, and every rectangle uses it.
            GSObject.SelectMetaObject(GetUINT32Attribute("ObjectID"), true);
            int nCount = this.GetInt32Attribute("Count");
            for (int i = 0; i < nCount; i++)
            {
                string name = "RectData" + i.ToString();
                // Each rectangle gets its own tag, path and stroke. A count of 0 draws nothing and
                // opens no tag.
                EmfObjects.RectBase rect = (EmfObjects.RectBase)this[name];
                TagAt(rect);
                rect.CreatePath();
                GSObject.Strock();
                EndTag();
            }
            return true;
        }
    }


    /// <summary>
    /// Parses a text-drawing record. The brush may be an inline color or a table ID, followed by a
    /// format ID, a layout rectangle and the UTF-16 text. Nothing is drawn.
    /// </summary>
    internal class EmfPlusDrawString : EmRecord
    {
        public EmfPlusDrawString(EMFXmlWriter parent)
            : base(parent)
        {
            // When the flag at offset 15 is set, the brush is an inline ARGB color read from the
            // body; otherwise it is a UINT32 table ID. Both are stored under "BrushId", so readers
            // must check "S" before casting.
            bool bS = GetBits3(Flags, 15, 1) == 1;
            this["S"] = bS;
            int nObjId = GetBits3(Flags, 0, 8);
            this["ObjectID"] = nObjId;
            if (bS)
            {
                this["BrushId"] = new EmfObjects.EmfPlusARGB(this, "BrushId");
            }
            else
            {
                this["BrushId"] = GetUINT32();
            }
            this["FormatID"] = GetUINT32();
            uint nLen = GetUINT32();
            this["Length"] = nLen;
            this["LayoutRect"] = new EmfObjects.EmfPlusRectF(this, "LayoutRect");
            // Length counts characters, not bytes, and is passed straight to GetUnicodeString.
            this["StringData"] = GetUnicodeString((int)nLen);
        }

        protected override bool WritePDF()
        {
            return false;
        }
    }

    /// <summary>
    /// Restores the graphics state saved under StackIndex. It works the same way as EmfPlusRestore.
    /// </summary>
    internal class EmfPlusEndContainer : EmRecord
    {
        public EmfPlusEndContainer(EMFXmlWriter parent)
            : base(parent)
        {
            this["StackIndex"] = GetInt32();
        }
        protected override bool WritePDF()
        {
            GSObject.RestoreState(GetInt32Attribute("StackIndex"));
            return true;
        }
    }

    /// <summary>
    /// Marks the end of the EMF+ stream. It has no body and draws nothing.
    /// </summary>
    internal class EmfPlusEndOfFile : EmRecord
    {
        public EmfPlusEndOfFile(EMFXmlWriter parent)
            : base(parent)
        {
        }

        protected override bool WritePDF()
        {
            return false;
        }
    }

    /// <summary>
    /// Fills an ellipse inscribed in a rectangle, drawn as four Bézier curves, with an inline color
    /// or a table brush.
    /// </summary>
    internal class EmfPlusFillEllipse : EmRecord
    {
        /// <summary>
        /// The inline-color flag is kept in a field as well as in "S", and WritePDF reads the
        /// field.
        /// </summary>
        private bool bS;

        public EmfPlusFillEllipse(EMFXmlWriter parent)
            : base(parent)
        {
            bS = GetBits3(Flags, 15, 1) == 1;
            this["S"] = bS;
            bool bC = GetBits3(Flags, 14, 1) == 1;
            this["C"] = bC;
            if (bS)
            {
                this["BrushId"] = new EmfObjects.EmfPlusARGB(this, "BrushId");
            }
            else
            {
                this["BrushId"] = GetUINT32();
            }
            if (bC)
            {
                this["RectData"] = new EmfObjects.EmfPlusRect(this, "RectData");
            }
            else
            {
                this["RectData"] = new EmfObjects.EmfPlusRectF(this, "RectData");
            }
        }

        /// <summary>
        /// The fill color must be set before the path is built, because Fill uses whatever fill
        /// state is current.
        /// </summary>
        protected override bool WritePDF()
        {
            if (bS)
            {
                EmfObjects.EmfPlusARGB argb = this["BrushId"] as EmfObjects.EmfPlusARGB;
                GSObject.SetRGBColorFill(argb.Red, argb.Green, argb.Blue);
            }
            else
            {
                GSObject.SelectMetaObject(GetUINT32Attribute("BrushId"), true);
            }
            EmfObjects.RectBase rect = (EmfObjects.RectBase)this["RectData"];
            float x, y1, y2, y3, x2, x3;
            // cx sets how far the control points sit from each corner, as a fraction of the width
            // or height.
            float Width = rect.Width, cx = 0.2236F, Height = rect.Height;
            // The path starts at the left midpoint and runs clockwise on screen through the top,
            // right and bottom midpoints. For X1=0, Y1=0, W=100, H=50 it starts at (0,25), and the
            // first curve has controls (0,11.18) and (22.36,0) and ends at (50,0).
            x = rect.X1;
            y1 = rect.Y1 + Height / 2;
            x2 = rect.X1;
            y2 = rect.Y1 + Height * cx;
            x3 = rect.X1 + Width * cx;
            y3 = rect.Y1;
            GSObject.MoveTo(x, y1);
            GSObject.CurveTo(x2, y2, x3, y3, x + Width / 2, y3);
            x2 = rect.X2 - Width * cx;
            y2 = rect.Y1;
            x3 = rect.X2;
            y3 = rect.Y1 + Height * cx;
            y1 = rect.Y1 + Height / 2;
            // The second quarter ends at the right midpoint (X2, Y1 + H/2).
            GSObject.CurveTo(x2, y2, x3, y3, x3, y1);
            x2 = rect.X2;
            y2 = rect.Y2 - Height * cx;
            x3 = rect.X2 - Width * cx;
            y3 = rect.Y2;
            x = rect.X1 + Width / 2;
            // The third quarter ends at the bottom midpoint (X1 + W/2, Y2).
            GSObject.CurveTo(x2, y2, x3, y3, x, y3);
            x2 = rect.X1 + Width * cx;
            y2 = rect.Y2;
            x3 = rect.X1;
            y3 = rect.Y2 - Height * cx;
            x = rect.X1;
            y1 = rect.Y1 + Height / 2;
            // The last quarter returns to the start point, so ClosePath adds no visible segment.
            GSObject.CurveTo(x2, y2, x3, y3, x, y1);
            GSObject.ClosePath();
            GSObject.Fill();
            return true;
        }
    }

    /// <summary>
    /// Fills a stored path with an inline color, which may be translucent, or with a brush from the
    /// object table.
    /// </summary>
    internal class EmfPlusFillPath : EmRecord
    {
        public EmfPlusFillPath(EMFXmlWriter parent)
            : base(parent)
        {
            bool bS = GetBits3(Flags, 15, 1) == 1;
            this["S"] = bS;
            this["ObjectId"] = GetBits3(Flags, 0, 8);
            if (bS)
            {
                this["BrushId"] = new EmfObjects.EmfPlusARGB(this, "BrushId");
            }
            else
            {
                // The brush ID is stored as Int32 here, while WritePDF reads it with
                // GetUINT32Attribute.
                this["BrushId"] = GetInt32();
            }
        }

        protected override bool WritePDF()
        {
            try
            {
                // The state is saved inside try and restored in finally. This way the ExtGState
                // opacity and fill color set below do not last beyond this record, even on the
                // early alpha-0 return.
                GSObject.SaveState();
                EmfObjects.EmfPlusPath path = this.GSObject.GetMetaObject(this.GetUINT32Attribute("ObjectId"), true) as EmfObjects.EmfPlusPath;
                TagAt(path);
                if (this.GetBoolAttribute("S"))
                {
                    EmfObjects.EmfPlusARGB argb = this["BrushId"] as EmfObjects.EmfPlusARGB;
                    // A fully transparent color draws nothing. The tag is still closed because
                    // TagAt already ran.
                    if (argb.Alpha == 0)
                    {
                        EndTag();
                        return true;
                    }
                    if (argb.Alpha != 255)
                    {
                        PdfGState pdfGState = new PdfGState();
                        // Partial alpha becomes a PDF fill opacity. For example, alpha 128 gives
                        // 128/255 ≈ 0.502, and alpha 255 skips the ExtGState entirely.
                        pdfGState.FillOpacity = (float)(argb.Alpha & 0xff) / (float)255;
                        pdfGState.BlendMode = new PdfName("Normal");
                        pdfGState.Put(PdfName.TYPE, PdfName.Extgstate);
                        OW.SetPdfGState(pdfGState);
                     }
                    this.GSObject.SetRGBColorFill(argb.Red, argb.Green, argb.Blue);
                    bool bBlackBrush = (argb.Red == argb.Green && argb.Red == argb.Blue) ? argb.Red == 255 : false;
                }
                else
                {
                    uint brushId = this.GetUINT32Attribute("BrushId");
                    EmfObjects.EmfPlusBrush brush = this.GSObject.GetMetaObject(brushId, true) as EmfObjects.EmfPlusBrush;
                    // A texture brush selects its own texture data instead of going through the
                    // brush's Select.
                    if ((EmfObjects.enBrushType)brush["Type"] == EmfObjects.enBrushType.BrushTypeTextureFill)
                    {
                        (brush["BrushData"] as EmfObjects.EmfPlusTextureBrushData).Select();
                    }
                    else
                    {
                        brush.Select();
                        bool bWhite = brush.IsWhite;
                    }
                }
                // The path is built only after the fill state is in place, then filled once.
                path.CreatePath();
                GSObject.Fill();
                EndTag();
                return true;
            }
            finally
            {
                GSObject.RestoreState();
            }
           
          }
    }

    /// <summary>
    /// Fills a pie slice with an inline color or a table brush. The slice is defined by float start
    /// and sweep angles and a bounding rectangle.
    /// </summary>
    internal class EmfPlusFillPie : EmRecord
    {
        public EmfPlusFillPie(EMFXmlWriter parent)
            : base(parent)
        {
            bool bS = GetBits3(Flags, 15, 1) == 1;
            this["S"] = bS;
            bool bC = GetBits3(Flags, 14, 1) == 1;
            this["C"] = bC;
            if (bS)
            {
                this["BrushId"] = new EmfObjects.EmfPlusARGB(this, "BrushId");
            }
            else
            {
                this["BrushId"] = GetUINT32();
            }
            // The angles sit between the brush field and the rectangle, so they must be read in
            // this order.
            this["StartAngle"] = GetFloat();
            this["SweepAngle"] = GetFloat();
            if (bC)
            {
                this["RectData"] = new EmfObjects.EmfPlusRect(this, "RectData");
            }
            else
            {
                this["RectData"] = new EmfObjects.EmfPlusRectF(this, "RectData");
            }
        }

        protected override bool WritePDF()
        {
            float dstartAngle = this.GetFloatAttribute("StartAngle");
            float sweepAngle = this.GetFloatAttribute("SweepAngle");
            EmfObjects.RectBase rect = this["RectData"] as EmfObjects.RectBase;
            if (GetBoolAttribute("S"))
            {
                EmfObjects.EmfPlusARGB argb = this["BrushId"] as EmfObjects.EmfPlusARGB;
                GSObject.SetRGBColorFill(argb.Red, argb.Green, argb.Blue);
            }
            else
            {
                GSObject.SelectMetaObject(GetUINT32Attribute("BrushId"), true);
            }
            TagAt(rect);
            // The rectangle is passed with Y2 before Y1. Unlike the other fills, this method
            // returns false.
            GSObject.FillPie(dstartAngle, sweepAngle, rect.X1, rect.Y2, rect.X2, rect.Y1, false);
            EndTag();
            return false;
        }
    }

    /// <summary>
    /// Fills a polygon given by a list of points, using a table brush or an inline color.
    /// </summary>
    internal class EmfPlusFillPolygon : EmRecord
    {
        public EmfPlusFillPolygon(EMFXmlWriter parent)
            : base(parent)
        {
            // Here "S" is true when the flag at offset 15 is clear. A true "S" means a table ID,
            // and a false one means an inline ARGB value. This is the opposite of the other fill
            // records, and WritePDF follows this meaning.
            bool bS = GetBits3(Flags, 15, 1) == 0;
            this["S"] = bS;
            bool bC = GetBits3(Flags, 14, 1) == 1;
            this["C"] = bC;
            bool bP = GetBits3(Flags, 11, 1) == 1;
            this["P"] = bP;
            if (bS)
            {
                this["BrushId"] = GetInt32();
            }
            else
            {
                this["BrushId"] = new EmfObjects.EmfPlusARGB(this, "BrushId");
            }
            uint nPts = GetUINT32();
            this["Count"] = nPts;
            for (int i = 0; i < nPts; i++)
            {
                string name = "PointData" + i.ToString();
                // The flag at offset 11 wins over the one at offset 14. When it is set, every
                // point is an EmfPlusPointR whatever "C" says; otherwise "C" picks integer or
                // float points.
                if (bP)
                {
                    this[name] = new EmfObjects.EmfPlusPointR(this, name);
                }
                else
                {
                    if (bC)
                    {
                        this[name] = new EmfObjects.EmfPlusPoint(this, name);

                    }
                    else
                    {
                        this[name] = new EmfObjects.EmfPlusPointF(this, name);
                    }
                }
            }
        }

        protected override bool WritePDF()
        {
            if (GetBoolAttribute("S"))
            {
                GSObject.SelectMetaObject(GetUINT32Attribute("BrushId"), true);
            }
            else
            {
                EmfObjects.EmfPlusARGB argb = this["BrushId"] as EmfObjects.EmfPlusARGB;
                GSObject.SetRGBColorFill(argb.Red, argb.Green, argb.Blue);
            }
            uint nCount = GetUINT32Attribute("Count");
            for (int i = 0; i < nCount; i++)
            {
                string name = "PointData" + i.ToString();
                EmfObjects.PointBase point = this[name] as EmfObjects.PointBase;
                // The first point opens the subpath and places the tag. Each later point adds a
                // straight edge, and ClosePath joins the last point back to the first.
                if (i == 0)
                {
                    TagAt(point.X, point.Y);
                    GSObject.MoveTo(point.X, point.Y);
                }
                else
                {
                    GSObject.LineTo(point.X, point.Y);
                }
            }
            GSObject.ClosePath();
            GSObject.Fill();
            EndTag();
            return true;
        }
    }

    /// <summary>
    /// Fills any number of rectangles as a single path with one brush.
    /// </summary>
    internal class EmfPlusFillRects : EmRecord
    {
        public EmfPlusFillRects(EMFXmlWriter parent)
            : base(parent)
        {
            bool bS = GetBits3(Flags, 15, 1) == 1;
            this["S"] = bS;
            bool bC = GetBits3(Flags, 14, 1) == 1;
            this["C"] = bC;
            if (bS)
            {
                this["BrushId"] = new EmfObjects.EmfPlusARGB(this, "BrushId");
            }
            else
            {
                this["BrushId"] = GetUINT32();
            }
            uint count = GetUINT32();
            this["Count"] = count;
            for (int i = 0; i < count; i++)
            {
                string name = "RectData" + i.ToString();
                if (bC)
                {
                    this[name] = new EmfObjects.EmfPlusRect(this, name);
                }
                else
                {
                    this[name] = new EmfObjects.EmfPlusRectF(this, name);
                }
            }
        }

        protected override bool WritePDF()
        {
            try
            {
                // The state is saved and restored so that the RGBA fill, including its alpha, does
                // not carry over to later records.
                GSObject.SaveState();
                bool bFirst = true;
                int nCount = GetInt32Attribute("Count");
                for (int i = 0; i < nCount; i++)
                {
                    string name = "RectData" + i.ToString();
                    EmfObjects.RectBase rect = (EmfObjects.RectBase)this[name];
                    if (i == 0)
                    {
                        // The tag sits at the center of the first rectangle. With X1=10, Y1=20,
                        // W=40, H=10 it is at (30,25).
                        TagAt(rect.X1 + rect.Width / 2, rect.Y1 + rect.Height / 2);
                    }
                    // The brush is set once, on the first pass. Setting it inside the loop means
                    // nothing is selected when Count is 0.
                    if (bFirst)
                    {
                        bFirst = false;
                        if (GetBoolAttribute("S"))
                        {
                            EmfObjects.EmfPlusARGB argb = this["BrushId"] as EmfObjects.EmfPlusARGB;
                            GSObject.SetRGBAColorFill(argb.Red, argb.Green, argb.Blue, argb.Alpha);
                        }
                        else
                        {
                            uint nObjId = GetUINT32Attribute("BrushId");
                            GSObject.SelectMetaObject(nObjId, true);
                        }
                    }
                    // Every rectangle is added to the current path without filling. The single
                    // Fill below paints them all together.
                    rect.CreatePath();
                }
                GSObject.Fill();
                // EndTag is called only when the loop ran, because only then was TagAt called.
                if (nCount > 0)
                {
                    EndTag();
                }
            }
            finally
            {
                GSObject.RestoreState();
            }
            return true;
        }
    }

    /// <summary>
    /// Takes no data and does nothing when written.
    /// </summary>
    internal class EmfPlusGetDC : EmRecord
    {
        public EmfPlusGetDC(EMFXmlWriter parent)
            : base(parent)
        {
        }
        protected override bool WritePDF()
        {
            return true;
        }
    }

    /// <summary>
    /// Reads the EMF+ header: whether the stream is dual-mode or EMF+ only, the version, and the
    /// logical DPI. When it is written, it starts a new PDF page if needed.
    /// </summary>
    internal class EmfPlusHeader : EmRecord
    {
        public EmfPlusHeader(EMFXmlWriter parent)
            : base(parent)
        {
            this["EmfMode"] = GetBits3(Flags, 0, 1) == 1 ? "dual-mode" : "EMF+";
            this["Version"] = new EmfObjects.EmfPlusGraphicsVersion(this, "Version");
            // Only the lowest bit of the header's flag word is kept. The two DPI values follow it
            // in the body.
            this["EmfPlusFlags-V"] = GetBits3(GetInt32(), 0, 1);
            this["LogicalDpiX"] = GetInt32();
            this["LogicalDpiY"] = GetInt32();
        }

        protected override bool WritePDF()
        {
            // The DPI is copied into GSObject before the sub-EMF check, so nested metafiles update
            // it too.
            GSObject.LogicalDpiX = GetInt32Attribute("LogicalDpiX");
            GSObject.LogicalDpiY = GetInt32Attribute("LogicalDpiY");
            if (SubEMFProcessing)
            {
                return true;
            }
            // Only a top-level EMF2PDFConvertor starts a page. It sets the page size from the
            // current width and height, opens the document if it is not open yet, and then adds
            // the page.
            if (Parent is EMF2PDFConvertor)
            {
                PDF.SetPageSize(new iTextSharp.text.Rectangle(PDF.CurrentPageWidth, PDF.CurrentPageHeight));
                if (!PDF.IsOpen())
                {
                    PDF.OpenAfter();
                }
                PDF.NewPage();
            }
            return true;
        }
    }

    /// <summary>
    /// Combines a transform matrix with the current transform. The flag at offset 13 decides the
    /// order.
    /// </summary>
    internal class EmfPlusMultiplyWorldTransform : EmRecord
    {
        public EmfPlusMultiplyWorldTransform(EMFXmlWriter parent)
            : base(parent)
        {
            this["A"] = GetBits3(Flags, 13, 1) == 1;
            this["MatrixData"] = new EmfObjects.EmfPlusTransformMatrix(this, "MatrixData");
        }
        protected override bool WritePDF()
        {
            Matrix matrix = (this["MatrixData"] as EmfObjects.EmfPlusTransformMatrix).Matrix;
            // A set: post-multiplied; A clear: pre-multiplied.
            if (GetBoolAttribute("A"))
                GSObject.ContactMatrix(matrix);
            else
                GSObject.CTM = matrix * GSObject.CTM;
            return true;
        }
    }

    /// <summary>
    /// Defines a reusable object (image, pen, brush, path, region, font and others) and stores it
    /// in the object table under an ID from Flags.
    /// </summary>
    internal class EmfPlusObject : EmRecord
    {
        public EmfPlusObject(EMFXmlWriter parent)
            : base(parent)
        {
            this["C"] = GetBits3(Flags, 15, 1).ToString();
            // The type comes from Flags at offset 8, width 7. The ID comes from offset 0, width 8,
            // and is stored as a string.
            enObjectType eType = (enObjectType)GetBits3(Flags, 8, 7);
            this["ObjectID"] = GetBits3(Flags, 0, 8).ToString();
            this.AddEnumAttribute("ObjectType", eType);
            // A type with no case here leaves "ObjectData" unset. Only ObjectTypeInvalid throws.
            switch (eType)
            {
                case enObjectType.ObjectTypeImage:
                    this["ObjectData"] = new EmfObjects.EmfPlusImage(this, "ObjectData");
                    break;
                case enObjectType.ObjectTypeImageAttributes:
                    this["ObjectData"] = new EmfObjects.EmfPlusImageAttribute(this, "ObjectData");
                    break;
                case enObjectType.ObjectTypeRegion:
                    this["ObjectData"] = new EmfObjects.EmfPlusRegion(this, "ObjectData");
                    break;
                case enObjectType.ObjectTypePath:
                    this["ObjectData"] = new EmfObjects.EmfPlusPath(this, "ObjectData");
                    break;
                case enObjectType.ObjectTypePen:
                    this["ObjectData"] = new EmfObjects.EmfPlusPen(this, "ObjectData");
                    break;
                case enObjectType.ObjectTypeBrush:
                    this["ObjectData"] = new EmfObjects.EmfPlusBrush(this, "ObjectData");
                    break;

                case enObjectType.ObjectTypeCustomLineCap:
                    this["ObjectData"] = new EmfObjects.EmfPlusCustomLineCap(this, "ObjectData");
                    break;
                case enObjectType.ObjectTypeFont:
                    this["ObjectData"] = new EmfObjects.EmfPlusFont(this, "ObjectData");
                    break;
                case enObjectType.ObjectTypeStringFormat:
                    this["ObjectData"] = new EmfObjects.EmfPlusStringFormat(this, "ObjectData");
                    break;
                case enObjectType.ObjectTypeInvalid:
                    throw new Exception("NOT HANDLED YET.");
            }
        }

        protected override bool WritePDF()
        {
            EmfObjects.EmBaseObject obj = this["ObjectData"] as EmfObjects.EmBaseObject;
            uint nObjId = GetUINT32Attribute("ObjectID");
            bool bHaveIt = false;
            // If the table already holds an entry equal to the new object, that entry is stored
            // under this ID instead. Equal definitions then share one instance.
            foreach (EmfObjects.EmBaseObject xObj in GSObject.MetaObjectPlusTable.Values)
            {
                if (xObj != null && xObj.Equals(obj))
                {
                    GSObject.AddMetaObject(nObjId, xObj, true);
                    bHaveIt = true;
                    break;
                }
            }
            if (!bHaveIt)
            {
                GSObject.AddMetaObject(nObjId, obj, true);
            }
            return true;
        }
    }

    /// <summary>
    /// Resets the current transform to the identity matrix (1,0,0,1,0,0).
    /// </summary>
    internal class EmfPlusResetWorldTransform : EmRecord
    {
        public EmfPlusResetWorldTransform(EMFXmlWriter parent)
            : base(parent)
        {
            
        }
        protected override bool WritePDF()
        {
            GSObject.SetCTM(1f, 0f, 0f, 1f, 0f, 0f);
            return false;
        }
    }

    /// <summary>
    /// Restores the graphics state saved under StackIndex by a matching EmfPlusSave.
    /// </summary>
    internal class EmfPlusRestore : EmRecord
    {
        public EmfPlusRestore(EMFXmlWriter parent)
            : base(parent)
        {
            int nLevelId = GetInt32();
            this["StackIndex"] = nLevelId;
           // Both Save and Restore add to the same static counter while parsing, so the logged
           // number counts both kinds of record, not how deep the nesting is.
           _Statistics.SaveRestoreCount++;
           log4net.LogManager.GetLogger("debug").Info("level Id:" + nLevelId.ToString() + " State: " + _Statistics.SaveRestoreCount.ToString());
        }
        protected override bool WritePDF()
        {
            GSObject.RestoreState(GetInt32Attribute("StackIndex"));
            return true;
        }
    }

    /// <summary>
    /// Saves the graphics state under a stack index from the record body.
    /// </summary>
    internal class EmfPlusSave : EmRecord
    {
        public EmfPlusSave(EMFXmlWriter parent)
            : base(parent)
        {
            int nLevelId = GetInt32();
            this["StackIndex"] = nLevelId;
            _Statistics.SaveRestoreCount++;
           log4net.LogManager.GetLogger("debug").Info("level Id:" + nLevelId.ToString() + " State: " + _Statistics.SaveRestoreCount.ToString());
        }
        protected override bool WritePDF()
        {
            // The index is passed to GSObject so that a later Restore or EndContainer with the
            // same index can return to this state.
            GSObject.SaveState(GetInt32Attribute("StackIndex"));
            return true;
        }
    }

    /// <summary>
    /// Parses the anti-alias flag (offset 0) and the smoothing mode (offsets 1 to 7). Writing it
    /// changes nothing.
    /// </summary>
    internal class EmfPlusSetAntiAliasMode : EmRecord
    {
        public EmfPlusSetAntiAliasMode(EMFXmlWriter parent)
            : base(parent)
        {
            int nA = GetBits3(Flags, 0, 1);
            this["A"] = nA;
            enSmoothingMode eSmoothing = (enSmoothingMode)GetBits3(Flags, 1, 7);
            this["SmoothingMode"] = eSmoothing;
        }
        protected override bool WritePDF()
        {
            return true;
        }
    }

    /// <summary>
    /// Parses a clip record that uses a stored path: the path ID from offset 0 and the combine mode
    /// from offsets 8 to 11. Nothing is applied.
    /// </summary>
    internal class EmfPlusSetClipPath : EmRecord
    {
        public EmfPlusSetClipPath(EMFXmlWriter parent)
            : base(parent)
        {
            this["ObjectID"] = GetBits3(Flags, 0, 8);
            this.AddEnumAttribute("CM", (enCombineMode)GetBits3(Flags, 8, 4));
        }
        protected override bool WritePDF()
        {
            return false;
        }
    }

    /// <summary>
    /// Parses a clip rectangle and its combine mode. The rectangle is always read as floats.
    /// </summary>
    internal class EmfPlusSetClipRect : EmRecord
    {
        public EmfPlusSetClipRect(EMFXmlWriter parent)
            : base(parent)
        {
            enCombineMode cmID = (enCombineMode)GetBits3(Flags, 8, 4);
            this.AddEnumAttribute("CM", cmID);
            this["ClipRect"] = new EmfObjects.EmfPlusRectF(this, "ClipRect");
        }
        protected override bool WritePDF()
        {
            enCombineMode cmID = (enCombineMode)this.GetUINT32Attribute("CMID");
            EmfObjects.EmfPlusRectF clipRect = this["ClipRect"] as EmfObjects.EmfPlusRectF;
            
            // All combine modes return true without changing the clip.
            switch (cmID)
            {
                case enCombineMode.CombineModeReplace:
                    return true;
                case enCombineMode.CombineModeIntersect:
                    return true;
                case enCombineMode.CombineModeUnion:
                    return true;
                case enCombineMode.CombineModeXOR:
                    return true;
                case enCombineMode.CombineModeExclude:
                    return true;
                case enCombineMode.CombineModeComplement:
                    return true;
            }

            return true;
        }
    }

    /// <summary>
    /// Applies a stored region as the clip. Only Replace mode changes anything.
    /// </summary>
    internal class EmfPlusSetClipRegion : EmRecord
    {
        /// <summary>
        /// This flag belongs to the record instance and starts true. It records whether the region
        /// applied by this record's last write was infinite; a missing region counts as infinite.
        /// </summary>
        private bool IsInfiniteRegion = true;
        public EmfPlusSetClipRegion(EMFXmlWriter parent)
            : base(parent)
        {
            this["ObjectID"] = (uint)GetBits3(Flags, 0, 8);
            this.AddEnumAttribute("CM", (enCombineMode)GetBits3(Flags, 8, 4));
        }
        protected override bool WritePDF()
        {
            bool lastRegionNotCreated = true;
            uint nObjectID = GetUINT32Attribute("ObjectID");
            EmfObjects.EmfPlusRegion region = this.GSObject.GetMetaObject(nObjectID, true) as EmfObjects.EmfPlusRegion;
            enCombineMode cmID = (enCombineMode)GetUINT32Attribute("CMID");

            switch (cmID)
            {
                case enCombineMode.CombineModeReplace:
                    // An active clip is cleared first, so Replace starts again from no clip
                    // instead of adding to it.
                    if (GSObject.ClippedState)
                    {
                        GSObject.ResetClipState();
                    }
                    // A new clip state is opened only when there is finite clipping to apply.
                    if ((region!=null&&!region.IsInfiniteRegion)||(!IsInfiniteRegion))GSObject.SetClipState();
                    IsInfiniteRegion = (region == null) || region.IsInfiniteRegion;
                    this.PDF.writer.SetClippingRegion(-1, -1, -1, -1);
                    // A region is built and clipped only when it is finite and the output is
                    // inside an EMF image.
                    if (region != null && !region.IsInfiniteRegion)
                    {
                        if (PDF.IsWithinEMFImage())
                        {
                            lastRegionNotCreated = region.CreateRegion();
                            if (lastRegionNotCreated)
                            {
                                // In PDF, the clip operator takes effect when the path ends.
                                // NewPath ends it without painting, so the region's outline is not
                                // drawn.
                                GSObject.Clip();
                                GSObject.NewPath();
                            }
                        }
                    }
                    // In Replace mode, the result is CreateRegion's result when a region was
                    // built, and true otherwise.
                    return lastRegionNotCreated;
                case enCombineMode.CombineModeIntersect:
                    return true;
                case enCombineMode.CombineModeUnion:
                    return true;
                case enCombineMode.CombineModeXOR:
                    return true;
                case enCombineMode.CombineModeExclude:
                    return true;
                case enCombineMode.CombineModeComplement:
                    return true;
            }
            return lastRegionNotCreated;
        }
    }

    /// <summary>
    /// Stores the compositing-quality value from the low 8 bits of Flags under the key
    /// "PixelOffsetMode". Nothing is drawn.
    /// </summary>
    internal class EmfPlusSetCompositingQuality : EmRecord
    {
        public EmfPlusSetCompositingQuality(EMFXmlWriter parent)
            : base(parent)
        {
            this["PixelOffsetMode"] = (enCompositingQuality)GetBits3(Flags, 0, 8);
        }
        protected override bool WritePDF()
        {
            return false;
        }
    }

    /// <summary>
    /// Stores the interpolation mode from the low 8 bits of Flags. Writing it changes nothing.
    /// </summary>
    internal class EmfPlusSetInterpolationMode : EmRecord
    {
        public EmfPlusSetInterpolationMode(EMFXmlWriter parent)
            : base(parent)
        {
            this["InterpolationMode"] = (enInterpolationMode)GetBits3(Flags, 0, 8);
        }
        protected override bool WritePDF()
        {
            return true;
        }
    }

    /// <summary>
    /// Parses the page unit and page scale. Writing it changes nothing.
    /// </summary>
    internal class EmfPlusSetPageTransform : EmRecord
    {
        enum enUnitType
        {
            UnitTypeWorld,    // 0 -- World coordinate (non-physical unit)
            UnitTypeDisplay,  // 1 -- Variable -- for PageTransform only
            UnitTypePixel,    // 2 -- Each unit is one device pixel.
            UnitTypePoint,    // 3 -- Each unit is a printer's point, or 1/72 inch.
            UnitTypeInch,     // 4 -- Each unit is 1 inch.
            UnitTypeDocument, // 5 -- Each unit is 1/300 inch.
            UnitTypeMillimeter// 6 -- Each unit is 1 millimeter.
        }
        public EmfPlusSetPageTransform(EMFXmlWriter parent)
            : base(parent)
        {
            this["Post-multipled-CTM"] = GetBits3(Flags, 13, 1);
            // Casting Flags to byte keeps its low 8 bits as the unit value. For example, 0x0006
            // gives UnitTypeMillimeter.
            this["PageUnit"] = (enUnitType)((byte)Flags);
            this["PageScale"] = GetFloat();
        }
        protected override bool WritePDF()
        {
            return true;
        }
    }

    /// <summary>
    /// Stores the pixel offset mode from the low 8 bits of Flags. Writing it changes nothing.
    /// </summary>
    internal class EmfPlusSetPixelOffsetMode : EmRecord
    {
        public EmfPlusSetPixelOffsetMode(EMFXmlWriter parent)
            : base(parent)
        {
            this["PixelOffsetMode"] = (enPixelOffsetMode)GetBits3(Flags, 0, 8);
        }
        protected override bool WritePDF()
        {
            return true;
        }
    }

    /// <summary>
    /// Reads the text rendering hint from the low 8 bits of Flags and passes it to GSObject when
    /// written.
    /// </summary>
    internal class EmfPlusSetTextRenderingHint : EmRecord
    {
        public EmfPlusSetTextRenderingHint(EMFXmlWriter parent)
            : base(parent)
        {
            this.AddEnumAttribute("TextRenderingHint",
            (enTextRenderingHint)GetBits3(Flags, 0, 8));
        }
        protected override bool WritePDF()
        {
            enTextRenderingHint renderingHint = (enTextRenderingHint)this.GetUINT32Attribute("TextRenderingHintID");
            GSObject.SetTextRenderingMode(renderingHint);
            return true;
        }
    }
}
