/*
 * Reads the bounds field to move past it and, when written, strokes the current path through the
 * shared graphics state's Strock method.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;
using GarsaNex.PAW.EmfParser;
using static GarsaNex.PAW.Emf2PDF.EmfObjects.XForm;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    internal class EMR_STROKEPATH : EmRecord
    {
        public EMR_STROKEPATH(EMFXmlWriter parent)
            : base(parent)
        {
            this["Bounds"] = new RectL(this, "Bounds");
        }

        protected override bool WritePDF()
        {
            GSObject.Strock();
            return true;
        }
    }
}
