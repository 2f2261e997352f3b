/*
 * Reads a box and the size of the corner ellipse, then draws a stroked, filled rounded rectangle.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;

using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.EmfParser.EmfObjects;


namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    internal class EMR_ROUNDRECT : EmRecord
    {

        public EMR_ROUNDRECT(EMFXmlWriter parent)
            : base(parent)
        {

            this["Box"] = new GarsaNex.PAW.EmfParser.EmfObjects.RectL(this, "Box");
            this["Corner"] = new GarsaNex.PAW.EmfParser.EmfObjects.SizeL(this, "Corner");

        }
        protected override bool WritePDF()
        {
            GarsaNex.PAW.EmfParser.EmfObjects.RectL box = this["Box"] as GarsaNex.PAW.EmfParser.EmfObjects.RectL;
            GarsaNex.PAW.EmfParser.EmfObjects.SizeL szl = this["Corner"] as GarsaNex.PAW.EmfParser.EmfObjects.SizeL;

            // Only the corner size goes through VTransformX/Y here; the box corners go to
            // RoundRectangle as read.
            float xlen = GSObject.VTransformX(szl.X);
            float ylen = GSObject.VTransformY(szl.Y);
            // The radius is half the mean of the two converted corner sizes: 20 and 12 give
            // (20+12)/4 = 8.
            GSObject.RoundRectangle(box.X1, box.Y1, box.X2, box.Y2, (xlen+ylen)/4);
            GSObject.StrockAndFill();
            return true;
        }
    }

}
