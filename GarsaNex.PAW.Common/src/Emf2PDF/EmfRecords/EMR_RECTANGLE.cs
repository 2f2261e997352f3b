/*
 * Reads a box and adds it as a rectangle path from its two corners, then strokes and fills it at
 * once.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;


namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EMR_RECTANGLE : EmRecord
    {
        public EMR_RECTANGLE(EMFXmlWriter parent) : base(parent)
        {
            this["Box"] = new RectL(this, "Box");
        }

        protected override bool WritePDF()
        {
            RectL box = this["Box"] as RectL;
            GSObject.Rectangle(box.X1, box.Y1, box.X2, box.Y2);
            GSObject.StrockAndFill();

            return true;
        }
    }
}
