/*
 * Reads a binary raster operation into an attribute. WritePDF returns false, and no raster mode
 * reaches the PDF output.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;

using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.EmfParser.EmfObjects;


namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    internal class EMR_SETROP2 : EmRecord
    {
        /// <summary>
        /// Sixteen modes are numbered 1 to 16; an unlisted value still casts and is stored as its
        /// number.
        /// </summary>
        enum enBinaryRasterOperation
        {
            R2_BLACK = 0x00000001,
            R2_NOTMERGEPEN = 0x00000002,
            R2_MASKNOTPEN = 0x00000003,
            R2_NOTCOPYPEN = 0x00000004,
            R2_MASKPENNOT = 0x00000005,
            R2_NOT = 0x00000006,
            R2_XORPEN = 0x00000007,
            R2_NOTMASKPEN = 0x00000008,
            R2_MASKPEN = 0x00000009,
            R2_NOTXORPEN = 0x0000000A,
            R2_NOP = 0x0000000B,
            R2_MERGENOTPEN = 0x0000000C,
            R2_COPYPEN = 0x0000000D,
            R2_MERGEPENNOT = 0x0000000E,
            R2_MERGEPEN = 0x0000000F,
            R2_WHITE = 0x00000010
        }

        public EMR_SETROP2(EMFXmlWriter parent)
            : base(parent)
        {
            
            // The value is read even though WritePDF ignores it, and it is only kept for the
            // attribute output.
            this["ROP2Mode"] = (enBinaryRasterOperation)GetInt32();
        }
        protected override bool WritePDF()
        {
            return false;
        }
    }

}
