/*
 * Reads an ICM mode into an attribute and applies nothing when writing.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;

using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.EmfParser.EmfObjects;


namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    internal class EMR_SETICMMODE : EmRecord
    {
        enum enICMMode
        {
            ICM_OFF = 0x00000001,
            ICM_ON = 0x00000002,
            ICM_QUERY = 0x00000003,
            ICM_DONE_OUTSIDEDC = 0x00000004
        }
        public EMR_SETICMMODE(EMFXmlWriter parent)
            : base(parent)
        {
            // Casting an unlisted number to the enum keeps the number, so unknown modes are stored
            // without error.
            this["ICMMode"] = (enICMMode)GetInt32();
        }
        protected override bool WritePDF()
        {
            return true;
        }
    }

}
