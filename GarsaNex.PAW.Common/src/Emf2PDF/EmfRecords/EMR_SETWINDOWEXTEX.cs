/*
 * Reads the window extent as a SizeL and, when written, stores it in extentWx and extentWy, which
 * EMR_STRETCHDIBITS divides into the scaled size.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    internal class EMR_SETWINDOWEXTEX : EmRecord
    {
        public EMR_SETWINDOWEXTEX(EMFXmlWriter parent) : base(parent)
        {
            this["Extent"] = new SizeL(this, "Extent");
        }

        protected override bool WritePDF()
        {
            SizeL wSize = this["Extent"] as SizeL;
            GSObject.extentWx = wSize.X;
            GSObject.extentWy = wSize.Y;
            // Only the first window extent sets the scaled size to the page size; later extents
            // keep it, so the ratio ScaledWidth / extentWx changes with each new extent.
            if (!GSObject.Scaled) //first time seting extents
            {
                GSObject.Scaled = true;
                GSObject.ScaledHieght = GSObject.PAGEHEIGHT;
                GSObject.ScaledWidth = GSObject.PAGEWIDTH;
            }
            return true;
        }
    }
}
