/*
 * Reads the clip rectangle into the "Clip" attribute, but WritePDF draws nothing, so clipping has
 * no effect on the PDF.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;
using GarsaNex.PAW.EmfParser;



namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EMR_INTERSECTCLIPRECT : EmRecord
    {
        public EMR_INTERSECTCLIPRECT(EMFXmlWriter parent)
            : base(parent)
        {
            this["Clip"] = new RectL(this, "Clip");
        }

        protected override bool WritePDF()
        {
            return true;
        }
    }
}
