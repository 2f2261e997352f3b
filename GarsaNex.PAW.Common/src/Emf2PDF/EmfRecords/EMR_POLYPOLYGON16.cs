/*
 * Reads several polygons: a per-polygon point count, then one flat list of all points.
 * numberOfPolygons and count are kept in fields because WritePDF loops over numberOfPolygons
 * directly. Each polygon is closed as its own subpath, and the whole set is stroked and filled
 * once.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;


namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EMR_POLYPOLYGON16 : EmRecord
    {
        uint numberOfPolygons = 0;
        uint count = 0;

        public EMR_POLYPOLYGON16(EMFXmlWriter parent)
            : base(parent)
        {
            this["Bounds"] = new RectL(this, "Bounds");
            numberOfPolygons = GetUINT32();
            this["NumberOfPolygons"] = numberOfPolygons;
            count = GetUINT32();
            this["Count"] = count;
            for (int i = 0; i < numberOfPolygons; i++)
            {
                string attributeName = "PolygonPointCount" + i.ToString();
                this[attributeName] = GetUINT32();
            }

            for (int i = 0; i < count; i++)
            {
                string attributeName = "aPoints" + i.ToString();
                this[attributeName] = new PointS(this, attributeName);
            }
        }

        protected override bool WritePDF()
        {
            // pointsBase walks the flat point list across all polygons. For example, counts of 3
            // and 4 use aPoints0 to aPoints2 for the first polygon and aPoints3 to aPoints6 for
            // the second.
            int pointsBase = 0;
            for (int i = 0; i < numberOfPolygons; i++)
            {
                string attributeName = "PolygonPointCount" + i.ToString();
                uint NumberOfPolygonPoints = GetUINT32Attribute(attributeName);
                for (int j = 0; j < NumberOfPolygonPoints; j++)
                {
                    string _attributeName = "aPoints" + pointsBase.ToString();
                    pointsBase++;
                    PointS p = (this[_attributeName] as PointS);
                    if (j == 0)
                    {
                        GSObject.MoveTo(p.X, p.Y);
                    }
                    else
                    {
                        GSObject.LineTo(p.X, p.Y);
                    }
                }
                GSObject.ClosePath();
            }
            // One StrockAndFill after all the ClosePath calls paints every subpath in a single
            // operation.
            GSObject.StrockAndFill();

            return true;
        }
    }
}
