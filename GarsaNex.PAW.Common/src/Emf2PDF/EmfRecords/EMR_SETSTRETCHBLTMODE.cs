/*
 * Reads the stretch mode used for scaled bitmaps and keeps it only as an attribute; WritePDF
 * returns false and sends nothing to the PDF, and an out-of-range value stays a plain number.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EMR_SETSTRETCHBLTMODE : EmRecord
    {
        private enum enStretchMode
        {
            STRETCH_ANDSCANS = 1,
            STRETCH_ORSCANS = 2,
            STRETCH_DELETESCANS = 3,
            STRETCH_HALFTONE = 4,
        }
        public EMR_SETSTRETCHBLTMODE(EMFXmlWriter parent) : base(parent)
        {
            this["StretchMode"] = (enStretchMode)GetInt32();
        }
        protected override bool WritePDF()
        {
            return false;
        }
    }
}
