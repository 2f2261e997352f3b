/*
 * Reads a box and draws it as a stroked, filled rectangle.
 */
using System.Drawing;

using iTextSharp.text;
using iTextSharp.text.pdf;

using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.EmfParser.EmfObjects;


namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    internal class EMR_RECTANGLE : EmRecord
    {

        public EMR_RECTANGLE(EMFXmlWriter parent)
            : base(parent)
        {

            this["Box"] = new GarsaNex.PAW.EmfParser.EmfObjects.RectL(this, "Box");

        }
        protected override bool WritePDF()
        {
            GarsaNex.PAW.EmfParser.EmfObjects.RectL box = this["Box"] as GarsaNex.PAW.EmfParser.EmfObjects.RectL;

            // A box taller or wider than the page is skipped, yet the method still returns true,
            // just as for a drawn one.
            if (box.Height <= GSObject.PAGEHEIGHT && box.Width <= GSObject.PAGEWIDTH)
            {
                GSObject.Rectangle(box.X1, box.Y1, box.X2, box.Y2);
                GSObject.StrockAndFill();
            }

            return true;
        }
    }

}
