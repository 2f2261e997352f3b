/*
 * Parses default custom line cap data and draws that cap at a path's start or end. The constructor
 * reads a flags word, the cap, join and miter values, the width scale, two hot-spot points, and
 * optional data whose content the flags select. DrawCap gets the width from the pen two levels up
 * and finds the first start or end point in the path. It builds a rotate-scale-translate matrix
 * for that point and replays the cap's fill or outline path under it. The previous CTM, fill mode
 * and content-byte state are restored afterward.
 */
using System;
using iTextSharp.text.pdf;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.Emf2PDF.EmfRecords;

namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    /// <summary>
    /// [MS-EMFPLUS].pdf Page 170
    /// </summary>
    class EmfPlusCustomLineCapData : EmBaseObject, iCustomCap
    {
        public EmfPlusCustomLineCapData(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
            // The flags must be stored under this key before OptionalData is built, because that
            // child reads them from this parent.
            uint flags = (uint)GetUINT32();
            this["CustomLineCapDataFlagsID"] = flags;

            // Builds space-separated text of the set flags; with both set it is
            // "CustomLineCapDataFillPath CustomLineCapDataLinePath".
            string strFlags = "";
            if (this.IsContains(flags, enCustomLineCapData.CustomLineCapDataFillPath))
            {
                strFlags += "CustomLineCapDataFillPath ";
            }
            if (this.IsContains(flags, enCustomLineCapData.CustomLineCapDataLinePath))
            {
                strFlags += "CustomLineCapDataLinePath";
            }
            this["CustomLineCapDataFlags"] = strFlags;
            AddEnumAttribute("BaseCap", (enLineCapType)GetInt32());
            this["BaseInset"] = GetFloat();
            AddEnumAttribute("StrokeStartCap", (enLineCapType)GetInt32());
            AddEnumAttribute("StrokeEndCap", (enLineCapType)GetInt32());
            AddEnumAttribute("StrokeJoin", (enLineJoinType)GetInt32());
            this["StrokeMiterLimit"] = GetFloat();
            this["WidthScale"] = GetFloat();
            this["FillHotSpot"] = new EmfPlusPointF(this, "FillHotSpot");
            this["LineHotSpot"] = new EmfPlusPointF(this, "LineHotSpot");
            this["OptionalData"] = new EmfPlusCustomLineCapOptionalData(this, "OptionalData");
        }

        public void DrawCap(enCapPosition position, EmfPlusPath path)
        {
            //Rotation
            #region Create Rotation Matrix
            EmfPlusPen ep = GetGrandParent("EmfPlusPen") as EmfPlusPen;
            // The cap size follows the pen width, for example WidthScale 2 with PenWidth 3 gives
            // scale 6 before the device transform.
            float w = (ep["PenData"] as EmfPlusPenData).GetFloatAttribute("PenWidth");
            float scale = GetFloatAttribute("WidthScale") * w;

            GarsaNex.PAW.EmfParser.Matrix mxtRotation = new GarsaNex.PAW.EmfParser.Matrix();
            EmfPlusPath.stPathPointInfo[] pinfs = path.GetPointsInfo();
            for (int i = 0; i < pinfs.Length; i++)
            {
                float srcX = 0;
                float tarX = 0;
                float srcY = 0;
                float tarY = 0;
                bool bCalculate = false;
                switch (position)
                {
                    case enCapPosition.StartCap:
                        // A start cap sits at the first point, or at a point that follows a
                        // close-subpath point. Its direction runs from the next point toward this
                        // one, so a following point must exist.
                        if (i == 0 || IsContains((uint)pinfs[i - 1].TypeFlags, enPathPointTypeFlags.PathPointTypeCloseSubpath))
                        {
                            srcX = pinfs[i + 1].X;
                            tarX = pinfs[i].X;
                            srcY = pinfs[i + 1].Y;
                            tarY = pinfs[i].Y;
                            bCalculate = true;
                        }
                        break;
                    case enCapPosition.EndCap:
                        // An end cap sits at a close-subpath point or at the last point. Its
                        // direction runs from the previous point, so a preceding point must exist.
                        if (IsContains((uint)pinfs[i].TypeFlags, enPathPointTypeFlags.PathPointTypeCloseSubpath) || i + 1 == pinfs.Length)
                        {
                            srcX = pinfs[i - 1].X;
                            tarX = pinfs[i].X;
                            srcY = pinfs[i - 1].Y;
                            tarY = pinfs[i].Y;
                            bCalculate = true;
                        }
                        break;
                }
                if (bCalculate)
                {
                    // The Y values are flipped against the page height before the angle is taken,
                    // and a quarter turn is subtracted to orient the cap's local axes.
                    double newAngle = MathUtility.GetAngle(srcX, GSObject.PAGEHEIGHT - srcY, tarX, GSObject.PAGEHEIGHT - tarY) - Math.PI / 2;
                    float sinA = (float)Math.Sin(newAngle);
                    float cosA = (float)Math.Cos(newAngle);

                    // The scale is converted to device units here. Because the loop breaks after
                    // the first match, this conversion happens at most once.
                    scale = GSObject.VTransformX(scale);
                    // This matrix combines the rotation with a uniform scale.
                    GarsaNex.PAW.EmfParser.Matrix mxtR = new GarsaNex.PAW.EmfParser.Matrix(cosA * scale, sinA * scale, -sinA * scale, cosA * scale, 0, 0);

                    // The cap is shifted 1.5 × scale from the tip along the angle newAngle + π/2.
                    // For example, scale 2 moves it 3 units.
                    float dx = tarX + scale * 1.5f * (float)Math.Cos(newAngle + Math.PI / 2);
                    float dy = tarY + scale * 1.5f * (float)Math.Sin(newAngle + Math.PI / 2);

                    GarsaNex.PAW.EmfParser.Matrix mxtT = new GarsaNex.PAW.EmfParser.Matrix(1, 0, 0, 1, dx, dy);
                    // Only the first matching point is used. If no point matches, mxtRotation
                    // keeps the value from its default constructor.
                    mxtRotation = mxtR * mxtT;
                    break;
                }

            }
            #endregion 
            EmfPlusFillPath fdata = (this["OptionalData"] as EmfPlusCustomLineCapOptionalData)["FillData"] as EmfPlusFillPath;
            EmfPlusLinePath ldata = (this["OptionalData"] as EmfPlusCustomLineCapOptionalData)["OutlineData"] as EmfPlusLinePath;
            // The fill path is preferred, and the outline path is used only when no fill data was
            // read.
            EmfPlusPath cdata = (fdata != null) ? fdata.Path : ldata.Path;

            // The SaveState/RestoreState pair brackets the PDF content changes made for this cap.
            CB.SaveState();
            EmfPlusBrush brush = ep["BrushObject"] as EmfPlusBrush;
            GSObject.SetLineCap((enLineCapType)GetInt32Attribute("BaseCapID"));
            GSObject.SetLineJoin((enLineJoinType)GetInt32Attribute("StrokeJoinID"));
            GSObject.SetMiterLimit(GetFloatAttribute("StrokeMiterLimit"));
            GSObject.SetLineWidth(scale);
            CB.SetLineWidth(scale);
            // Only solid-color pen brushes change the fill color, and they set it on both GSObject
            // and CB. Other brush types keep the current fill.
            if (brush.GetInt32Attribute("TypeID") == (int)enBrushType.BrushTypeSolidColor)
            {
                EmfPlusARGB b = brush["BrushData"] as EmfPlusARGB;
                GSObject.SetRGBColorFill(b.Red, b.Green, b.Blue);
                CB.SetRGBColorFill(b.Red, b.Green, b.Blue);
            }
            // The CTM and fill mode live on GSObject, so they are saved here and put back after
            // RestoreState.
            Matrix bakMXT = GSObject.CTM;
            enPolygonFillMode fillmode = GSObject.PolyFillMode;
            GSObject.PolyFillMode = enPolygonFillMode.WINDING;

            GSObject.CTM = mxtRotation;
            cdata.CreatePath();
            // Filled caps are filled and then stroked; outline-only caps are only stroked.
            if (fdata != null)
                GSObject.Fill();
            GSObject.Strock();

            CB.RestoreState();
            GSObject.CTM = bakMXT;
            GSObject.PolyFillMode = fillmode;
        }
    }
}
