/*
 * Reads a stretch mode, one of four listed values, into an attribute; WritePDF ignores it and
 * returns false.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;

using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.EmfParser.EmfObjects;


namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    internal class EMR_SETSTRETCHBLTMODE : EmRecord
    {
        private enum enStretchMode
        {
            STRETCH_ANDSCANS = 0x00000001,
            STRETCH_ORSCANS = 0x00000002,
            STRETCH_DELETESCANS = 0x00000003,
            STRETCH_HALFTONE = 0x00000004
        }

        public EMR_SETSTRETCHBLTMODE(EMFXmlWriter parent)
            : base(parent)
        {
            
            // An unlisted number still casts to the enum and is stored as that number.
            this["StretchMode"] = (enStretchMode)GetInt32();
        }
        protected override bool WritePDF()
        {
            return false;
        }
    }

}
