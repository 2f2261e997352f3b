/*
 * Sets the current drawing position to the record's point without drawing anything. The line-to
 * record later starts its segment from there.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;


namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EMR_MOVETOEX : EmRecord
    {
        public EMR_MOVETOEX(EMFXmlWriter parent) : base(parent)
        {
            this["Offset"] = new PointL(this, "Offset");
        }


        protected override bool WritePDF()
        {
            PointL p = ((PointL)this["Offset"]);
            GSObject.MoveTo(p.X, p.Y);

            return true;
        }


    }
}
