using GarsaNex.PAW.EmfParser.EmfObjects;
using System;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    class EMR_PIE : EmRecord
    {
        #region Constructors
        public EMR_PIE(EMFXmlWriter parent)
            : base(parent)
        {
            this["Box"] = new RectL(this, "Box");
            this["Start"] = new PointL(this, "Start");
            this["End"] = new PointL(this, "End");
        }
        #endregion

        /// <summary>
        /// Atan2 gives (-π, π]. Negative results are shifted up, so the angle is in [0, 360). For
        /// example, dx = 0 and dy = -1 gives -90°, which becomes 270°.
        /// </summary>
        internal static float GetArc(float xCenter, float yCenter, float xDot, float yDot)
        {
            double theta = Math.Atan2(yDot - yCenter, xDot - xCenter);
            if (theta < 0) theta += 2*Math.PI;
            float angle = (float) (theta/Math.PI*180);
            return angle;
        }



        #region Public Methods
        protected override bool WritePDF()
        {
            RectL box = this["Box"] as RectL;
            PointL start = this["Start"] as PointL;
            PointL end = this["End"] as PointL;


            // Logical coordinate of points and their 
            // transformed values relatively to 1st quadrant:
            // xl,yl:   top left    x1 yl, x2 yl
            // x2 y2:   bot right    
            // xs ys:   start arc   x2,y2  xs ys
            // xe ye:   end arc     xe,ye  x1 y2

            float ys = start.Y;
            float xs = start.X;
            float ye = end.Y;
            float xe = end.X;
            // yl holds Y2 and y2 holds Y1. yCenter averages the two, so the swap does not change
            // it.
            float yl = box.Y2;
            float x2 = box.X2;
            float y2 = box.Y1;
            float x1 = box.X1;

            float xCenter = (x2 + x1)/2;
            float yCenter = (y2 + yl)/2;

            float arc1 = GetArc(xCenter, yCenter, xe, ye);
            float arc2 = GetArc(xCenter, yCenter, xs, ys);
            // The sweep runs from the end angle to the start angle and falls in (0, 360]. Start
            // 90° and end 30° give 60°. Equal angles give a full 360°.
            float arc = arc2 - arc1;
            if (arc <= 0) arc += 360.0f;

            TagAt(box);
            GSObject.FillPie(arc1, arc, box.X1, box.Y1, box.X2, box.Y2, true);
            EndTag();
            return true;
        }
        #endregion
    }
}
