/*
 * Reads a viewport origin and, when writing, stores it in GSObject.origVx and origVy, replacing
 * the previous origin.
 */
using log4net;
using iTextSharp.text;
using iTextSharp.text.pdf;

using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.EmfParser.EmfObjects;


namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    internal class EMR_SETVIEWPORTORGEX : EmRecord
    {

        public EMR_SETVIEWPORTORGEX(EMFXmlWriter parent)
            : base(parent)
        {
            this["Origin"] = new GarsaNex.PAW.EmfParser.EmfObjects.PointL(this, "Origin");

        }

        protected override bool WritePDF()
        {
            GarsaNex.PAW.EmfParser.EmfObjects.PointL origin = this["Origin"] as GarsaNex.PAW.EmfParser.EmfObjects.PointL;
            // Values are copied as read; unlike EMR_SCALEVIEWPORTEXTEX, no map mode check or
            // scaling applies.
            GSObject.origVx = origin.X;
            GSObject.origVy = origin.Y;
            return true;
        }
    }

}
