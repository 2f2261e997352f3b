/*
 * Reads a brush origin point into the Origin attribute; WritePDF does not apply it to any drawing
 * state and always returns true.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;

using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.EmfParser.EmfObjects;


namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    internal class EMR_SETBRUSHORGEX : EmRecord
    {

        public EMR_SETBRUSHORGEX(EMFXmlWriter parent)
            : base(parent)
        {

            this["Origin"] = new GarsaNex.PAW.EmfParser.EmfObjects.PointL(this, "Origin");
        }
        protected override bool WritePDF()
        {
            return true;
        }
    }

}
