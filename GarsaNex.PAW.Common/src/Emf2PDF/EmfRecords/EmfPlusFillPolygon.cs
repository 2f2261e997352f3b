/*
 * Fills a closed polygon from a list of points. The brush is a meta-object ID or an inline ARGB
 * color, and each point is relative, integer or float depending on the flags. WritePDF sets the
 * fill, traces the points with MoveTo and LineTo, closes the path and fills it.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;
using System;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EmfPlusFillPolygon : EmRecord
    {
        public EmfPlusFillPolygon(EMFXmlWriter parent)
            : base(parent)
        {
            // Unlike the other fill records, "S" is true here when bit 15 is clear, so here "S"
            // means the brush is an ID, not an inline color.
            bool Is16bit = EMFXmlWriter.GetBits3(Flags, 15, 1) == 0;
            this["S"] = Is16bit;

            bool compressed = EMFXmlWriter.GetBits3(Flags, 14, 1) == 1;
            this["C"] = compressed;

            bool relative = EMFXmlWriter.GetBits3(Flags, 11, 1) == 1;
            this["P"] = relative;

            

            if(Is16bit)
            {
                // The ID is read as an int and read back later through GetUINT32Attribute.
                this["BrushId"] = GetInt32();
            }
            else
            {
                this["BrushId"] = new EmfPlusARGB(this, "BrushId"); ;
            }

            uint Count = GetUINT32();
            // A count above DataSize is rejected before any point is read.
            if (Count > DataSize)
            {
                throw new Exception("Point count exceeds record size.");
            }
            this["Count"] = Count;

            for (int i = 0; i < Count; i++)
            {
                string key = "PointData" + i.ToString();
                // Relative takes priority over compressed when both bits are set.
                if (relative)
                {
                    this[key] = new EmfPlusPointR(this, key);
                }
                else if (compressed)
                {
                    this[key] = new EmfPlusPoint(this, key);
                }
                else
                {
                    this[key] = new EmfPlusPointF(this, key);
                }
            }
        }

        protected override bool WritePDF()
        {
            if (GetBoolAttribute("S"))//BrushId是Index.
            {
                GSObject.SelectMetaObject(GetUINT32Attribute("BrushId"), true);
            }
            else// ARGB
            {
                EmfPlusARGB argb = this["BrushId"] as EmfPlusARGB;
                GSObject.SetRGBColorFill(argb.Red, argb.Green, argb.Blue); 
            }



            uint Count = GetUINT32Attribute("Count");
            for (int i = 0; i < Count; i++)
            {
                string key = "PointData" + i.ToString();
                PointBase pt = this[key] as PointBase;
                // The first point opens the subpath; ClosePath below joins the last point back to
                // it, so the polygon always comes out closed.
                if (i == 0)
                {
                    GSObject.MoveTo(pt.X, pt.Y);
                }
                else
                {
                     GSObject.LineTo(pt.X, pt.Y);
                }
            }
            GSObject.ClosePath();
            GSObject.Fill();
            return true;
        }
    }
}
