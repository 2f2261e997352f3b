/*
 * Reads a viewport extent and, when writing, replaces GSObject.extentVx and extentVy with it.
 */
using log4net;
using iTextSharp.text;
using iTextSharp.text.pdf;

using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.EmfParser.EmfObjects;


namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    internal class EMR_SETVIEWPORTEXTEX : EmRecord
    {

        public EMR_SETVIEWPORTEXTEX(EMFXmlWriter parent)
            : base(parent)
        {
            this["Extent"] = new GarsaNex.PAW.EmfParser.EmfObjects.SizeL(this, "Extent");
        }
        protected override bool WritePDF()
        {
            GarsaNex.PAW.EmfParser.EmfObjects.SizeL size = this["Extent"] as GarsaNex.PAW.EmfParser.EmfObjects.SizeL;
            // This overwrites any earlier scaling, while EMR_SCALEVIEWPORTEXTEX multiplies
            // whatever these fields hold, so record order decides the result.
            GSObject.extentVx = size.X;
            GSObject.extentVy = size.Y;
            return true;
        }
    }

}
