/*
 * Reads a box and a corner size and draws a rounded rectangle that is stroked and filled.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EMR_ROUNDRECT : EmRecord
    {
        public EMR_ROUNDRECT(EMFXmlWriter parent)
            : base(parent)
        {
            this["Box"] = new RectL(this, "Box");
            this["Corner"] = new SizeL(this, "Corner");
        }

        protected override bool WritePDF()
        {
            RectL r = this["Box"] as RectL;
            SizeL s = this["Corner"] as SizeL;
            float x = GSObject.VTransformX(s.X);
            float y = GSObject.VTransformY(s.Y);

            // The radius averages the two transformed corner extents and halves the result. For
            // example, x 20 and y 12 give a radius of 8.
            GSObject.RoundRectangle(r.X1, r.Y1, r.X2, r.Y2, (x + y) / 4);
            GSObject.StrockAndFill();

            return true;
        }


    }
}
