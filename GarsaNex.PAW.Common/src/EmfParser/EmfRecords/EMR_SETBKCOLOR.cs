/*
 * Reads a background colour as a ColorRef, which is only kept as an attribute; WritePDF applies
 * nothing and returns true.
 */
using System.Drawing;

using iTextSharp.text;
using iTextSharp.text.pdf;

using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.EmfParser.EmfObjects;


namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    internal class EMR_SETBKCOLOR : EmRecord
    {
        public EMR_SETBKCOLOR(EMFXmlWriter parent)
            : base(parent)
        {

            this["Color"] = new GarsaNex.PAW.EmfParser.EmfObjects.ColorRef(this, "Color");
        }
        protected override bool WritePDF()
        {
            return true;
        }
    }

}
