/*
 * Reads the SavedDC value and passes it to GSObject.RestoreState, which returns to a state stored
 * earlier by SaveState.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EMR_RESTOREDC : EmRecord
    {
        public EMR_RESTOREDC(EMFXmlWriter parent) : base(parent)
        {
            this["SavedDC"] = GetInt32();
        }


        protected override bool WritePDF()
        {
            GSObject.RestoreState(GetInt32Attribute("SavedDC"));

            return true;
        }


    }
}
