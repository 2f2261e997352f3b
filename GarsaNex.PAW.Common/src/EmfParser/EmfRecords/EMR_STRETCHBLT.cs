/*
 * Parses a stretched bit-block transfer record field by field in a fixed order, then moves the
 * read position to the source bits. WritePDF draws nothing and returns false.
 */
using System;

using iTextSharp.text;
using iTextSharp.text.pdf;

using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.EmfParser.EmfObjects;


namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    internal class EMR_STRETCHBLT : EmRecord
    {
        public EMR_STRETCHBLT(EMFXmlWriter parent)
            : base(parent)
        {

            this["Bounds"] = new GarsaNex.PAW.EmfParser.EmfObjects.RectL(this, "Bounds");
            this["xDest"] = GetInt32();
            this["yDest"] = GetInt32();
            this["cxDest"] = GetInt32();
            this["cyDest"] = GetInt32();
            //Bit31	Bit30	Bit29	Bit28	Bit27	Bit26	Bit25	Bit24
            //Bit23	Bit22	Bit21	Bit20	Bit19	Bit18	Bit17	Bit16	S
            //Bit15	Bit14	Bit13	Bit12	Bit11	Bit10	Bit9	Bit8	
            //Bit7	Bit6	Bit5	Bit4	Bit3	Bit2	Bit1	Bit0	E
            this.AddEnumAttribute("BitBltRasterOperation", (enTernaryRasterOperation)EMFXmlWriter.GetBits3(GetInt32(),0,8));
            // The raster operation just above keeps only what GetBits3 extracts with arguments 0
            // and 8 from its 32-bit value, cast to enTernaryRasterOperation.
            this["xSrc"] = GetInt32();
            this["ySrc"] = GetInt32();
            this["XformSrc"] = new GarsaNex.PAW.EmfParser.EmfObjects.XForm(this, "XformSrc");
            this["BkColorSrc"] = new GarsaNex.PAW.EmfParser.EmfObjects.ColorRef(this, "BkColorSrc");
            this.AddEnumAttribute("UsageSrc", (enDIBColors)GetInt32());
            // The four offset and size values are kept in locals as well as attributes, because
            // the position logic below needs them.
            UInt32 offBmiSrc = GetUINT32();
            this["offBmiSrc"] = offBmiSrc;
            UInt32 cbBmiSrc = GetUINT32();
            this["cbBmiSrc"] = cbBmiSrc;
            UInt32 offBitsSrc = GetUINT32();
            this["offBitsSrc"] = offBitsSrc;
            UInt32 cbBitsSrc = GetUINT32();
            this["cbBitsSrc"] = cbBitsSrc;
            this["cxSrc"] = GetInt32();
            this["cySrc"] = GetInt32();

            // Each nonzero size moves Position to offBitsSrc. No header or pixel bytes are read,
            // so when both sizes are zero the position stays just after cySrc.
            if (cbBmiSrc > 0)
            {
                this.Position = (int)offBitsSrc;
            }
            if (cbBitsSrc > 0)
            {
                this.Position = (int)offBitsSrc;
            }
        }
        protected override bool WritePDF()
        {
            return false;
        }
    }

}
