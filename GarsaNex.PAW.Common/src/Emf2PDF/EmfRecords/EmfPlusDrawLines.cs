/*
 * Reads an EMF+ draw-lines record into a pen ID, three flag attributes and a list of points, then
 * replays the points in WritePDF as one stroked polyline. The constructor stores the points under
 * the keys PointData0, PointData1 and so on, and WritePDF walks those same keys up to the saved
 * "Count".
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;
using System;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EmfPlusDrawLines : EmRecord
    {
        public EmfPlusDrawLines(EMFXmlWriter parent)
            : base(parent)
        {
            bool compressed = EMFXmlWriter.GetBits3(Flags, 14, 1) == 1; ;
            this["C"] = compressed;
            this["L"] = EMFXmlWriter.GetBits3(Flags, 13, 1) == 1;
            bool relative = EMFXmlWriter.GetBits3(Flags, 11, 1) == 1;
            this["P"] = relative;

            this["ObjectID"] = EMFXmlWriter.GetBits3(Flags, 0, 8);

            uint Count = GetUINT32();
            // A count above DataSize is rejected before any point is read, so a corrupt count
            // cannot drive the read loop past the record.
            if (Count > DataSize)
            {
                throw new Exception("Point count exceeds record size.");
            }
            this["Count"] = Count;

            for (uint i = 0; i < Count; i++)
            {
                string key = "PointData" + i;
                // Relative is tested first, so when both the relative and compressed bits are set
                // the points are read as EmfPlusPointR.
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
            GSObject.SelectMetaObject(GetUINT32Attribute("ObjectID"), true);
            uint Count = GetUINT32Attribute("Count");
            for (uint i = 0; i < Count; i++)
            {
                string key = "PointData" + i;
                PointBase pt = this[key] as PointBase;
                // The first point opens the subpath with MoveTo and every later point adds a
                // straight segment; with a single point only a move is made before the stroke.
                if (i == 0)
                {
                    GSObject.MoveTo(pt.X, pt.Y);
                }
                else
                {
                    GSObject.LineTo(pt.X, pt.Y);
                }
            }
            // When "L" is set, the path is closed back to the first point before stroking.
            if (GetBoolAttribute("L"))
            {
                GSObject.ClosePath();
            }
            GSObject.Strock();
            return true;
        }
    }
}
