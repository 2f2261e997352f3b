/*
 * Uses the same layout and attribute names as the polyline record. The difference is that every
 * point, including the first, is added with LineTo, so the line continues from the current
 * position left by earlier records.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;


namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EMR_POLYLINETO16 : EmRecord
    {
        public EMR_POLYLINETO16(EMFXmlWriter parent)
            : base(parent)
        {
            this["Bounds"] = new RectL(this, "Bounds");
            uint NumberOfPolylinePoints = GetUINT32();
            this["Count"] = NumberOfPolylinePoints;
            for (int i = 0; i < NumberOfPolylinePoints; i++)
            {
                string attributeName = "aPoints" + i.ToString();
                this[attributeName] = new PointS(this, attributeName);
            }
        }


        protected override bool WritePDF()
        {
            uint NumberOfPolylinePoints = GetUINT32Attribute("Count");
            for (int i = 0; i < NumberOfPolylinePoints; i++)
            {
                string attributeName = "aPoints" + i.ToString();
                PointS p = (this[attributeName] as PointS);
                // There is no MoveTo, so the first segment starts wherever the current position
                // already is.
                GSObject.LineTo(p.X, p.Y);
            }
            GSObject.Strock();

            return true;
        }


    }
}
