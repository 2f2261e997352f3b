/*
 * Handles the set-meta-region record, which has no fields here; WritePDF emits nothing and returns
 * false.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EMR_SETMETARGN : EmRecord
    {
        public EMR_SETMETARGN(EMFXmlWriter parent) : base(parent)
        {
        }
        protected override bool WritePDF()
        {
            return false;
        }
    }
}
