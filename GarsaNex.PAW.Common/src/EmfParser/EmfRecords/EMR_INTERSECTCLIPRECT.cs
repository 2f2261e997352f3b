/*
 * Intersects the current clipping area with the record's rectangle by building a rectangle path,
 * clipping to it and then discarding the path.
 */
using System.Drawing;
using iTextSharp.text;
using iTextSharp.text.pdf;
using GarsaNex.PAW.EmfParser.EmfObjects;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    class EMR_INTERSECTCLIPRECT : EmRecord
    {
        #region Constructors
        public EMR_INTERSECTCLIPRECT(EMFXmlWriter parent)
            : base(parent)
        {
            this["Clip"] = new RectL(this, "Clip");
        }
        #endregion
        #region Public Methods
        protected override bool WritePDF()
        {
            RectL rcl = this["Clip"] as RectL;

            PDF.GSObject.Rectangle(rcl.X1, rcl.Y1, rcl.X2, rcl.Y2);
            PDF.GSObject.Clip();
            // Ends the path without painting, so the clip rectangle is never drawn and the next
            // drawing starts on a fresh path.
            PDF.GSObject.NewPath();

            return true;
        }
        #endregion
    }
}
