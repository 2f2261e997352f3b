/*
 * Reads the viewport origin as a PointL and, when written, copies its X and Y into the shared
 * graphics state's origVx and origVy.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    internal class EMR_SETVIEWPORTORGEX : EmRecord
    {
        public EMR_SETVIEWPORTORGEX(EMFXmlWriter parent) : base(parent)
        {
            this["Origin"] = new PointL(this, "Origin");
        }
        protected override bool WritePDF()
        {
            PointL point = this["Origin"] as PointL;
            GSObject.origVx = point.X;
            GSObject.origVy = point.Y;
            return true;
        }
    }
}
