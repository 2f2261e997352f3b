/*
 * Reads a map mode and makes it GSObject.MapMode when writing; EMR_SCALEVIEWPORTEXTEX checks that
 * value before scaling viewport extents.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;

using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.EmfParser.EmfObjects;


namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    internal class EMR_SETMAPMODE : EmRecord
    {
        enMapMode mapMode;
        public EMR_SETMAPMODE(EMFXmlWriter parent)
            : base(parent)
        {

            // The field holds the mode, so WritePDF needs no attribute lookup.
            this.mapMode = (enMapMode)GetInt32();
            this["MapMode"] = (enMapMode)mapMode;

        }
        protected override bool WritePDF()
        {
            GSObject.MapMode = mapMode;
            return true;
        }
    }

}
