/*
 * Reads a window origin and, when writing, stores it in GSObject.offsetWx and offsetWy.
 */
using log4net;
using iTextSharp.text;
using iTextSharp.text.pdf;

using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.EmfParser.EmfObjects;


namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    internal class EMR_SETWINDOWORGEX : EmRecord
    {

        public EMR_SETWINDOWORGEX(EMFXmlWriter parent)
            : base(parent)
        {
            this["Origin"] = new GarsaNex.PAW.EmfParser.EmfObjects.PointL(this, "Origin");

        }
        protected override bool WritePDF()
        {
            GarsaNex.PAW.EmfParser.EmfObjects.PointL origin = this["Origin"] as GarsaNex.PAW.EmfParser.EmfObjects.PointL;
            // The window origin goes to the offsetW fields, while the viewport origin goes to
            // origVx and origVy in EMR_SETVIEWPORTORGEX.
            GSObject.offsetWx = origin.X;
            GSObject.offsetWy = origin.Y;
            return true;
        }
    }

}
