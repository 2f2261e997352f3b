/*
 * Fills a pie slice. The box's centre and the two radial points are turned into a start angle and
 * a sweep in degrees, which go to GSObject.FillPie.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;
using System;


namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EMR_PIE : EmRecord
    {
        public EMR_PIE(EMFXmlWriter parent) : base(parent)
        {
            this["Box"] = new RectL(this, "Box");
            this["Start"] = new PointL(this, "Start");
            this["End"] = new PointL(this, "End");
        }


        /// <summary>
        /// Returns the angle of the point around the centre in degrees, in the range 0 to 360. For
        /// example, (0,10) from (0,0) gives 90, and (0,-10) gives -90, which is raised to 270.
        /// </summary>
        internal static float GetArc(float xCenter, float yCenter, float xDot, float yDot)
        {
            double angle = Math.Atan2(yDot - yCenter, xDot - xCenter);
            if (angle < 0d)
                angle += Math.PI * 2;

            return (float)((angle / Math.PI) * 180);
        }

        protected override bool WritePDF()
        {
            RectL rect = this["Box"] as RectL;
            // The variable names are crossed on purpose: the sweep runs from the record's End
            // point to its Start point.
            PointL end = this["Start"] as PointL;
            PointL start = this["End"] as PointL;

            float y1 = end.Y, x1 = end.X;
            float y2 = start.Y, x2 = start.X;

            float r = rect.Y2, l = rect.X2;
            float t = rect.Y1, b = rect.X1;

            // The centre is the box midpoint: l and b hold X2 and X1, and r and t hold Y2 and Y1.
            float xCenter = (l + b) / 2, yCenter = (t + r) / 2;

            float startDegree = GetArc(xCenter, yCenter, x2, y2);
            float endDegree = GetArc(xCenter, yCenter, x1, y1);

            endDegree -= startDegree;
            // This keeps the sweep positive. For example, a start of 270 and an end of 90 give
            // -180, which becomes 180. Equal angles give 360, a full circle.
            if (endDegree <= 0)
                endDegree += 360;


            GSObject.FillPie(startDegree, endDegree, rect.X1, rect.Y1, rect.X2, rect.Y2, true);

            return true;
        }

    }
}
