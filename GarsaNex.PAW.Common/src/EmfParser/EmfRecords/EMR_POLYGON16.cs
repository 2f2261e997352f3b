/*
 * Reads a bounds rectangle, a point count and that many 16-bit points, stores the points as
 * Point0, Point1 and so on, and draws them as one closed path that is stroked and filled.
 */
using GarsaNex.PAW.EmfParser.EmfObjects;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    class EMR_POLYGON16 : EmRecord
    {
        #region Constructors
        public EMR_POLYGON16(EMFXmlWriter parent)
            : base(parent)
        {
            this["Bounds"] = new RectL(this, "Bounds");
            // This count decides how many points follow. WritePDF reads the same count back and
            // must use the same Point names.
            int c = this.GetInt32();
            this["Count"] = c;
            for (int i = 0; i < c; ++i)
            {
                string name = "Point" + i;
                this[name] = new PointS(this, name);
            }
        }
        #endregion
        #region Public Methods
        protected override bool WritePDF()
        {
            int c = this.GetInt32Attribute("Count");

            for (int i = 0; i < c; ++i)
            {
                string name = "Point" + i;
                PointS point = this[name] as PointS;
                if (i == 0)
                {
                    PDF.GSObject.MoveTo(point.X, point.Y);
                }
                else PDF.GSObject.LineTo(point.X, point.Y);
            }
            // ClosePath adds the edge from the last point back to the first before the shape is
            // painted.
            PDF.GSObject.ClosePath();
            PDF.GSObject.StrockAndFill();
            return true;
        }
        #endregion
    }

}
