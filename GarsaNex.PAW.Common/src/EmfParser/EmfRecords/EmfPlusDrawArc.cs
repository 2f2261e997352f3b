/*
 * Parses an arc-drawing record and renders it as a stroked arc. The constructor decodes the flags
 * and reads the angles and the bounding rectangle, and WritePDF selects the referenced object
 * before drawing.
 */
using GarsaNex.PAW.EmfParser.EmfObjects;
using System;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    class EmfPlusDrawArc : EmRecord
    {
        public EmfPlusDrawArc(EMFXmlWriter parent)
            :
            base(parent)
        {
            // Flag bit 14 decides whether the bounding rectangle is read as EmfPlusRect or
            // EmfPlusRectF. The two angles are read before the rectangle, so this order has to
            // match the record layout.
            Boolean C = GetBits3(Flags, 14, 1) == 1;
            this["C"] = C;
            this["ObjectID"] = GetBits3(Flags, 0, 8);
            this["StartAngle"] = this.GetFloat();
            this["SweepAngle"] = this.GetFloat();

            if (C)
            {
                this["RectData"] = new EmfPlusRect(this, "RectData");
            }
            else
            {
                this["RectData"] = new EmfPlusRectF(this, "RectData");
            }
        }


        protected override Boolean WritePDF()
        {
            GSObject.SelectMetaObject(GetUINT32Attribute("ObjectID"), true);
            RectBase rect = (RectBase)this["RectData"];
            float startAngle = GetFloatAttribute("StartAngle");
            float sweepAngle = GetFloatAttribute("SweepAngle");
            GSObject.Arc(rect.X1, rect.Y1, rect.X2, rect.Y2, startAngle, sweepAngle);
            GSObject.Strock();
            return true;
        }
    }
}
