/*
 * Reads no data from the record, and WritePDF returns true without drawing anything.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EmfPlusGetDC : EmRecord
    {
        public EmfPlusGetDC(EMFXmlWriter parent)
            : base(parent)
        {

        }
        protected override bool WritePDF()
        {
            return true;
        }
    }
}
