/*
 * Reads the brush origin point into an attribute. WritePDF does nothing with it and returns true.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;


namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EMR_SETBRUSHORGEX : EmRecord
    {
        public EMR_SETBRUSHORGEX(EMFXmlWriter parent) : base(parent)
        {
            this["Origin"] = new PointL(this, "Origin");
        }

        protected override bool WritePDF()
        {
            return true;
        }
    }
}
