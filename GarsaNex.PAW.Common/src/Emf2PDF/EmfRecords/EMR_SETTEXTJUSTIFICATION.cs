/*
 * Reads the break-extra and break-count values as attributes; WritePDF returns true but changes
 * nothing in the PDF.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EMR_SETTEXTJUSTIFICATION : EmRecord
    {
        public EMR_SETTEXTJUSTIFICATION(EMFXmlWriter parent) : base(parent)
        {
            this["nBreakExtra"] = GetInt32();
            this["nBreakCount"] = GetInt32();
        }

        protected override bool WritePDF()
        {
            return true;
        }
    }
}
