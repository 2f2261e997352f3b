/*
 * Stores the background mode as an enum attribute. WritePDF copies the value read back under
 * "BackgroundModeID" into GSObject.BackgroundMode.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;


namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EMR_SETBKMODE : EmRecord
    {
        public EMR_SETBKMODE(EMFXmlWriter parent) : base(parent)
        {
            AddEnumAttribute("BackgroundMode", (enBackgroundMode)GetInt32());
        }


        protected override bool WritePDF()
        {
            GSObject.BackgroundMode = (enBackgroundMode)GetInt32Attribute("BackgroundModeID");

            return true;
        }


    }
}
