/*
 * Parses a Bezier-drawing record and strokes the curves it describes. The constructor decodes the
 * flags, reads a point count and stores each point under a numbered key, starting at PointData0.
 * WritePDF selects the referenced object, moves to the first point, and then walks the remaining
 * points three at a time as cubic segments before stroking.
 */
using GarsaNex.PAW.EmfParser.EmfObjects;
using System;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    class EmfPlusDrawBeziers : EmRecord
    {
        public EmfPlusDrawBeziers(EMFXmlWriter parent)
            :
            base(parent)
        {
            Boolean C = GetBits3(Flags, 14, 1) == 1;
            this["C"] = C;
            Boolean P = GetBits3(Flags, 11, 1) == 1;
            this["P"] = P;
            this["ObjectID"] = GetBits3(Flags, 0, 8);
            UInt32 Count = GetUINT32();
            this["Count"] = Count;
            for (int i = 0; i < Count; i++)
            {
                String name = "PointData" + i;
                // Flag P takes precedence over C. With P set, the point is read as EmfPlusPointR
                // whatever C holds; otherwise C picks EmfPlusPoint over EmfPlusPointF.
                if (P)
                {
                    this[name] = new EmfPlusPointR(this, name);
                }
                else
                    if (C)
                {
                    this[name] = new EmfPlusPoint(this, name);
                }
                else
                {
                    this[name] = new EmfPlusPointF(this, name);
                }
            }
        }

        protected override Boolean WritePDF()
        {
            GSObject.SelectMetaObject(GetUINT32Attribute("ObjectID"), true);
            UInt32 count = GetUINT32Attribute("Count");
            for (int i = 0; i < count; i++)
            {
                String pointName = "PointData" + i;
                PointBase point = this[pointName] as PointBase;
                if (i == 0)
                {
                    GSObject.MoveTo(point.X, point.Y);
                }
                else
                {
                    // Each segment needs three points. With count 7, i=1 draws points 1 to 3, and
                    // the extra i += 2 plus the loop increment moves i to 4 for points 4 to 6. A
                    // trailing group shorter than three is dropped. A count of zero skips the loop
                    // but still strokes.
                    if (i + 2 >= count)
                    {
                        break;
                    }
                    String point2Name = "PointData" + (i + 1);
                    String point3Name = "PointData" + (i + 2);
                    PointBase point2 = this[point2Name] as PointBase;
                    PointBase point3 = this[point3Name] as PointBase;
                    if (point == null || point2 == null || point3 == null)
                    {
                        break;
                    }
                    GSObject.CurveTo(point.X, point.Y, point2.X, point2.Y, point3.X, point3.Y);
                    i += 2;
                }
            }
            GSObject.Strock();
            return true;
        }

    }
}
