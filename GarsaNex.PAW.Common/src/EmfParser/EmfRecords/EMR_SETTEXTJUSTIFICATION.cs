/*
 * Reads the extra break space and the break count into attributes; WritePDF applies neither and
 * returns true.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;

using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.EmfParser.EmfObjects;


namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    internal class EMR_SETTEXTJUSTIFICATION : EmRecord
    {

        public EMR_SETTEXTJUSTIFICATION(EMFXmlWriter parent)
            : base(parent)
        {

            this["nBreakExtra"] = GetInt32();
            this["nBreakCount"] = GetInt32();
        }
        protected override bool WritePDF()
        {
            return true;
        }
    }

}
