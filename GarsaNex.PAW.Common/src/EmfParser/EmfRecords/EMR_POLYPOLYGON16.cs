/*
 * Parses a set of polygons, given as per-polygon point counts followed by one flat array of 16-bit
 * points. When writing, it draws each polygon as a closed subpath and strokes and fills them all
 * together.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;

using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.EmfParser.EmfObjects;


namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    internal class EMR_POLYPOLYGON16 : EmRecord
    {
        /// <summary>
        /// Kept as fields so WritePDF can loop without reading the attributes back.
        /// </summary>
        private uint numberOfPolygons;
        private uint count;

        public EMR_POLYPOLYGON16(EMFXmlWriter parent)
            : base(parent)
        {

            this["Bounds"] = new GarsaNex.PAW.EmfParser.EmfObjects.RectL(this, "Bounds");

            numberOfPolygons = GetUINT32();
            this["NumberOfPolygons"] = numberOfPolygons;

            count = GetUINT32();
            this["Count"] = count;


            for (int i = 0; i < numberOfPolygons; i++)
            {
                string sPname = "PolygonPointCount" + i.ToString();
                this[sPname] = GetUINT32();
            }


            // Count is the total over all polygons; the points are stored flat and split again
            // only when drawing.
            for (int i = 0; i < count; i++)
            {
                string sPname = "aPoints" + i.ToString();
                this[sPname] = new PointS(this, sPname);
            }

        }
        protected override bool WritePDF()
        {
            // A running index walks the flat array across polygons: counts 3 and 4 draw aPoints0
            // to aPoints2, then aPoints3 to aPoints6.
            int index = 0;
            for (int j = 0; j < numberOfPolygons; j++)
            {
                string sPname1 = "PolygonPointCount" + j.ToString();
                uint points = GetUINT32Attribute(sPname1);
                for (int i = 0; i < points; i++)
                {
                    string sPname = "aPoints" + index.ToString();
                    index++;
                    PointS P = this[sPname] as PointS;
                    if (i == 0)
                        GSObject.MoveTo(P.X, P.Y);
                    else
                        GSObject.LineTo(P.X, P.Y);
                }
                GSObject.ClosePath();
            }
            // One stroke-and-fill after the loop paints every polygon at once.
            GSObject.StrockAndFill();
            return true;
        }
    }

}
