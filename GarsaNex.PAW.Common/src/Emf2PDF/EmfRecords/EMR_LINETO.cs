/*
 * Draws one stroked segment. WritePDF moves to the stored current position, adds a line to the
 * record's point and strokes it at once.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;


namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EMR_LINETO : EmRecord
    {
        public EMR_LINETO(EMFXmlWriter parent) : base(parent)
        {
            this["Point"] = new PointL(this, "Point");
        }


        protected override bool WritePDF()
        {
            PointL p = ((PointL)this["Point"]);
            GSObject.MoveToCurrentPos();
            GSObject.LineTo(p.X, p.Y);
            GSObject.Strock();

            return true;
        }


    }
}
