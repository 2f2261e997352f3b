/*
 * Saves the current graphics state with GSObject.SaveState(-1, null); the restore record later
 * returns to a saved state.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;


namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EMR_SAVEDC : EmfStateRecord
    {
        public EMR_SAVEDC(EMFXmlWriter parent) : base(parent)
        {

        }
        protected override bool WritePDF()
        {
            GSObject.SaveState(-1, null);

            return true;
        }

    }
}
