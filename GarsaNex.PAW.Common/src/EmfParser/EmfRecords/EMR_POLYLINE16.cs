/*
 * Reads a bounds rectangle, an unsigned count and that many 16-bit points named aPoints0, aPoints1
 * and so on, then draws them as one open path that is stroked only.
 */
using GarsaNex.PAW.EmfParser.EmfObjects;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    class EMR_POLYLINE16 : EmRecord
    {
        #region Constructors
        public EMR_POLYLINE16(EMFXmlWriter parent)
            : base(parent)
        {
            this["Bounds"] = new RectL(this, "Bounds");
            uint c = this.GetUINT32();
            this["Count"] = c;
            for (int i = 0; i < c; ++i)
            {
                string name = "aPoints" + i;
                this[name] = new PointS(this, name);
            }
        }
        #endregion
        #region Public Methods
        protected override bool WritePDF()
        {
            uint c = this.GetUINT32Attribute("Count");

            for (int i = 0; i < c; ++i)
            {
                string name = "aPoints" + i;
                PointS point = this[name] as PointS;
                // The first point starts a new subpath with MoveTo, so the polyline is not joined
                // to the previous current point.
                if (i == 0)
                {
                    PDF.GSObject.MoveTo(point.X, point.Y);
                }
                else PDF.GSObject.LineTo(point.X, point.Y);
            }
            PDF.GSObject.Strock();
            return true;
        }
        #endregion
    }
}
