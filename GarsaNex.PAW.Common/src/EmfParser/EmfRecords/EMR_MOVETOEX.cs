/*
 * Moves the current point to the record's offset without drawing, so later line records start from
 * there.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using GarsaNex.PAW.EmfParser.EmfObjects;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    class EMR_MOVETOEX : EmRecord
    {
        public EMR_MOVETOEX(EMFXmlWriter parent)
            : base(parent)
        {
            this["Offset"] = new PointL(this,"Offset");
        }
        protected override bool WritePDF()
        {
            PointL offset = this["Offset"] as PointL;
            PDF.GSObject.MoveTo(offset.X, offset.Y);
            return true;
        }
    }

}
