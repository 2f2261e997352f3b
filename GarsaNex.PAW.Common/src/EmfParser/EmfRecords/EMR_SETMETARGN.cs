/*
 * The record carries no fields; WritePDF applies no metaregion and reports false.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;

using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.EmfParser.EmfObjects;


namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    internal class EMR_SETMETARGN : EmRecord
    {

        public EMR_SETMETARGN(EMFXmlWriter parent)
            : base(parent)
        {

        }
        protected override bool WritePDF()
        {
            return false;
        }
    }

}
