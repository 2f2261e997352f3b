/*
 * Reads a ColorRef and, when writing, makes it GSObject.CurrentTextColor.
 */
using System.Drawing;

using iTextSharp.text;
using iTextSharp.text.pdf;

using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.EmfParser.EmfObjects;


namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    internal class EMR_SETTEXTCOLOR : EmRecord
    {

        public EMR_SETTEXTCOLOR(EMFXmlWriter parent)
            : base(parent)
        {

            this["Color"] = new GarsaNex.PAW.EmfParser.EmfObjects.ColorRef(this, "Color");
        }
        protected override bool WritePDF()
        {
            GarsaNex.PAW.EmfParser.EmfObjects.ColorRef color = this["Color"] as GarsaNex.PAW.EmfParser.EmfObjects.ColorRef;
            // Only red, green and blue are used. The reserved byte is dropped, and BaseColor built
            // from three channels is fully opaque.
            GSObject.CurrentTextColor = new iTextSharp.text.BaseColor(color.R, color.G, color.B);
            
            return true;
        }
    }

}
