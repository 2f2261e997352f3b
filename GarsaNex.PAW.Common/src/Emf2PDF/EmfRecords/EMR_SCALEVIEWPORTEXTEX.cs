/*
 * Scales the viewport extents by the two fractions the record holds. The four values are kept in
 * fields so WritePDF can use them without looking up attributes.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EMR_SCALEVIEWPORTEXTEX : EmRecord
    {
        private int xNum;
        private int xDenom;
        private int yNum;
        private int yDenom;

        public EMR_SCALEVIEWPORTEXTEX(EMFXmlWriter parent)
            : base(parent)
        {
            xNum = GetInt32();
            this["xNum"] = xNum;
            xDenom = GetInt32();
            this["xDenom"] = xDenom;
            yNum = GetInt32();
            this["yNum"] = yNum;
            yDenom = GetInt32();
            this["yDenom"] = yDenom;
        }


        protected override bool WritePDF()
        {
            // Scaling is applied only in the anisotropic and isotropic map modes. For example,
            // extentVx 1000 with xNum 3 and xDenom 2 becomes 1500; the int cast truncates any
            // fraction.
            if ((GSObject.MapMode == enMapMode.MM_ANISOTROPIC) | (GSObject.MapMode == enMapMode.MM_ISOTROPIC))
            {
                GSObject.extentVx = (int)(GSObject.extentVx * ((float)xNum / (float)xDenom));
                GSObject.extentVy = (int)(GSObject.extentVy * ((float)yNum / (float)yDenom));
            }

            return true;
        }


    }
}
