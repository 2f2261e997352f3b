/*
 * Reads a 32-bit miter limit and, when written, passes it to the PDF content byte's SetMiterLimit,
 * which takes it as a float.
 */
using iTextSharp.text.pdf;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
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
            CB.SetMiterLimit(GetInt32Attribute("MiterLimit"));
            return true;
        }
    }

}
