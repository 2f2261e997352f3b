/*
 * Reads the mapping mode once into a field. WritePDF sets it on GSObject, where the viewport
 * scaling record checks it.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;


namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EMR_SETMAPMODE : EmRecord
    {
        private enMapMode mapMode;

        public EMR_SETMAPMODE(EMFXmlWriter parent) : base(parent)
        {
            mapMode = ((enMapMode)GetInt32());
            this["MapMode"] = mapMode;
        }


        protected override bool WritePDF()
        {
            GSObject.MapMode = mapMode;

            return true;
        }


    }
}
