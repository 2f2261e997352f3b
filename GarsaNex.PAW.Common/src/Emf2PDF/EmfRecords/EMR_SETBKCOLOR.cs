/*
 * Reads the background colour into an attribute. WritePDF ignores it and changes no state.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;


namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EMR_SETBKCOLOR : EmRecord
    {
        public EMR_SETBKCOLOR(EMFXmlWriter parent) : base(parent)
        {
            this["Color"] = new ColorRef(this, "Color");
        }

        protected override bool WritePDF()
        {
            return true;
        }
    }
}
