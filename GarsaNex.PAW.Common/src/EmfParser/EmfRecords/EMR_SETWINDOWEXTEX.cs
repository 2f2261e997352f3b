/*
 * Reads a window extent and, when writing, replaces GSObject.extentWx and extentWy with it.
 */
using log4net;
using iTextSharp.text;
using iTextSharp.text.pdf;

using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.EmfParser.EmfObjects;


namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    internal class EMR_SETWINDOWEXTEX : EmRecord
    {

        public EMR_SETWINDOWEXTEX(EMFXmlWriter parent)
            : base(parent)
        {
            this["Extent"] = new GarsaNex.PAW.EmfParser.EmfObjects.SizeL(this, "Extent");
        }
        protected override bool WritePDF()
        {
            GarsaNex.PAW.EmfParser.EmfObjects.SizeL extent = this["Extent"] as GarsaNex.PAW.EmfParser.EmfObjects.SizeL;
            // This applies in every map mode; only EMR_SCALEVIEWPORTEXTEX checks MapMode, and it
            // scales the viewport extents, not these.
            GSObject.extentWx = extent.X;
            GSObject.extentWy = extent.Y;
            return true;
        }
    }

}
