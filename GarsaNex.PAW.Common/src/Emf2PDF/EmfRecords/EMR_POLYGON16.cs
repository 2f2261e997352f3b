/*
 * Reads a closed polygon as a count followed by points stored as "Point0", "Point1" and so on.
 * WritePDF builds one closed path from them and strokes and fills it, unless
 * GSObject.NoDrawingTools is set.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EMR_POLYGON16 : EmRecord
    {
        public EMR_POLYGON16(EMFXmlWriter parent)
            : base(parent)
        {
            this["Bounds"] = new RectL(this, "Bounds");
            // The count is stored as an int, and WritePDF reads it back with GetInt32Attribute.
            int NumberOfPolygonPoints = GetInt32();
            this["Count"] = NumberOfPolygonPoints;
            for (int i = 0; i < NumberOfPolygonPoints; i++)
            {
                string attributeName = "Point" + i.ToString();
                this[attributeName] = new PointS(this, attributeName);
            }
        }

        protected override bool WritePDF()
        {
            if (GSObject.NoDrawingTools)
                return true;

            int NumberOfPolygonPoints = GetInt32Attribute("Count");
            for (int i = 0; i < NumberOfPolygonPoints; i++)
            {
                string attributeName = "Point" + i.ToString();
                PointS p = (this[attributeName] as PointS);
                // The first point starts the subpath and every later point adds an edge. With a
                // count of zero, only ClosePath and StrockAndFill run.
                if (i == 0)
                {
                    GSObject.MoveTo(p.X, p.Y);
                }
                else
                {
                    GSObject.LineTo(p.X, p.Y);
                }
            }
            GSObject.ClosePath();
            GSObject.StrockAndFill();

            return true;
        }
    }
}
