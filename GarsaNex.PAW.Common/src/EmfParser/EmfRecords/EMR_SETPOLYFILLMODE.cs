/*
 * Reads a polygon fill mode and sets GSObject.PolyFillMode from it when writing.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;

using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.EmfParser.EmfObjects;


namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    internal class EMR_SETPOLYFILLMODE : EmRecord
    {
        public EMR_SETPOLYFILLMODE(EMFXmlWriter parent)
            : base(parent)
        {

            this.AddEnumAttribute("LayoutMode", (enPolygonFillMode)GetInt32());


        }
        protected override bool WritePDF()
        {
            // The value is stored under "LayoutMode" and read back as "LayoutModeID"; both names
            // must change together.
            GSObject.PolyFillMode = (enPolygonFillMode)GetUINT32Attribute("LayoutModeID");
            return true;
        }
    }

}
