/*
 * Reads a bounds rectangle, which WritePDF does not use, and strokes the current path through
 * GSObject when writing.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;

using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.EmfParser.EmfObjects;


namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    internal class EMR_STROKEPATH : EmRecord
    {

        public EMR_STROKEPATH(EMFXmlWriter parent)
            : base(parent)
        {
            this["Bounds"] = new GarsaNex.PAW.EmfParser.EmfObjects.RectL(this, "Bounds");

        }
        protected override bool WritePDF()
        {
            GSObject.Strock();
            return true;
        }
    }

}
