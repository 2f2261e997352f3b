/*
 * Reads a miter limit and applies it to the PDF output when writing.
 */
using log4net;
using iTextSharp.text;
using iTextSharp.text.pdf;

using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.EmfParser.EmfObjects;


namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    internal class EMR_SETMITERLIMIT : EmRecord
    {
        public EMR_SETMITERLIMIT(EMFXmlWriter parent)
            : base(parent)
        {
            this["MiterLimit"] = GetInt32();
        }
        protected override bool WritePDF()
        {
            // When CB is a separate content byte rather than OW.DirectContent, the limit goes to
            // CB; otherwise OW's own SetMiterLimit is used.
            if (CB != OW.DirectContent)
                CB.SetMiterLimit(GetInt32Attribute("MiterLimit"));
            else
                OW.SetMiterLimit(GetInt32Attribute("MiterLimit"));
            return true;
        }
    }

}
