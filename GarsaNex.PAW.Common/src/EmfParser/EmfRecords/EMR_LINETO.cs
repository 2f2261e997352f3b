/*
 * Extends the path from the current point, set by a preceding move or line, to the record's point
 * and strokes it at once, so each record paints its own segment.
 */
using System.Drawing;
using iTextSharp.text;
using iTextSharp.text.pdf;
using GarsaNex.PAW.EmfParser.EmfObjects;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    class EMR_LINETO : EmRecord
    {
        #region Constructors
        public EMR_LINETO(EMFXmlWriter parent)
            : base(parent)
        {
            this["Point"] = new PointL(this, "Point");
        }
        #endregion
        #region Public Methods
        protected override bool WritePDF()
        {
            PointL point = this["Point"] as PointL;
            PDF.GSObject.LineTo(point.X, point.Y);
            PDF.GSObject.Strock();
            return true;
        }
        #endregion
    }
}
