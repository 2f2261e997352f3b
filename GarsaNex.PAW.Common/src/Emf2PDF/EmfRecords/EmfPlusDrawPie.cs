/*
 * Parses a pie-drawing record's object ID, sweep angles and bounding rectangle from its flags and
 * data, then writes it to PDF by selecting that object and drawing the pie.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;
using System;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EmfPlusDrawPie : EmRecord
    {
        public EmfPlusDrawPie(EMFXmlWriter parent)
            : base(parent)
        {
            // Bit 14 of Flags picks the rectangle encoding: set reads an EmfPlusRect, clear reads
            // an EmfPlusRectF.
            bool compressed = EMFXmlWriter.GetBits3(Flags, 14, 1) == 1;

            // The low 8 bits of Flags hold the ID of the object to select.
            this["ObjectID"] = (UInt32)EMFXmlWriter.GetBits3(Flags, 0, 8);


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

            // The record's pen draws the outline.
            GSObject.SelectMetaObject(GetUINT32Attribute("ObjectID"), true);
            // The corners are passed as X1, Y2, X2, Y1, so the rectangle's Y pair goes in reverse
            // order.
            GSObject.DrawPie(StartAngle, SweepAngle, recBase.X1, recBase.Y2, recBase.X2, recBase.Y1, true);
            

            return true;
        }
    }
}
