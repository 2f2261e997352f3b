/*
 * Fills a pie slice given by a start angle and a sweep angle inside a bounding rectangle. The
 * brush is an inline ARGB color or a meta-object ID chosen by bit 15, and the rectangle is integer
 * or float depending on bit 14. The record stores the brush, then the two angles, then the
 * rectangle, in that order.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;
using System;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EmfPlusFillPie : EmRecord
    {

        public EmfPlusFillPie(EMFXmlWriter parent)
            : base(parent)
        {
            bool Format15bit = EMFXmlWriter.GetBits3(Flags, 15, 1) == 1;
            this["S"] = Format15bit;

            bool compressed = EMFXmlWriter.GetBits3(Flags, 14, 1) == 1;
            this["C"] = compressed;

            if (Format15bit)
            {
                this["BrushId"] = new EmfPlusARGB(this, "BrushId");
            }
            else
            {
                this["BrushId"] = GetUINT32();
            }

            // Both angles are floats, read after the brush and before the rectangle.
            this["StartAngle"] = GetFloat();
            this["SweepAngle"] = GetFloat();


            if (compressed)
            {
                this["RectData"] = new EmfPlusRect(this, "RectData");
            }
            else
            {
                this["RectData"] = new EmfPlusRectF(this, "RectData");
            }
        }

        protected override bool WritePDF()
        {
            float StartAngle = GetFloatAttribute("StartAngle");
            float SweepAngle = GetFloatAttribute("SweepAngle");
            RectBase recBase = this["RectData"] as RectBase;


            if (GetBoolAttribute("S"))//brush是颜色
            {
                EmfPlusARGB argb = this["BrushId"] as EmfPlusARGB;
                GSObject.SetRGBColorFill(argb.Red, argb.Green, argb.Blue);
            }
            else //brush是ObjectId
            {
                GSObject.SelectMetaObject(GetUINT32Attribute("BrushId"), true);
            }

            // The corners go to FillPie in the order X1, Y2, X2, Y1, so the Y values are swapped
            // relative to the rectangle's own order.
            GSObject.FillPie(StartAngle, SweepAngle, recBase.X1, recBase.Y2, recBase.X2, recBase.Y1, false);

            return false;
        }

    }
}
