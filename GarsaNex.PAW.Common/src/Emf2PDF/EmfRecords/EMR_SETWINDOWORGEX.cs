/*
 * Reads the window origin as a PointL and, when written, stores it in offsetWx and offsetWy, which
 * EMR_STRETCHDIBITS subtracts from its destination position.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    internal class EMR_SETWINDOWORGEX : EmRecord
    {
        public EMR_SETWINDOWORGEX(EMFXmlWriter parent) : base(parent)
        {
            this["Origin"] = new PointL(this, "Origin");
        }
        protected override bool WritePDF()
        {
            PointL origin = this["Origin"] as PointL;
            GSObject.offsetWx = origin.X;
            GSObject.offsetWy = origin.Y ;
            return true;
        }
    }
}
