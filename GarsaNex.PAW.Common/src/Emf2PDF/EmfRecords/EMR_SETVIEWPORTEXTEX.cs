/*
 * Reads the viewport extent as a SizeL and, when written, copies its X and Y into the shared
 * graphics state's extentVx and extentVy.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    internal class EMR_SETVIEWPORTEXTEX : EmRecord
    {
        public EMR_SETVIEWPORTEXTEX(EMFXmlWriter parent) : base(parent)
        {
            this["Extent"] = new SizeL(this, "Extent");
        }

        protected override bool WritePDF()
        {
            SizeL size = this["Extent"] as SizeL;
            GSObject.extentVx = size.X;
            GSObject.extentVy = size.Y ;
            return true;
        }
    }
}
