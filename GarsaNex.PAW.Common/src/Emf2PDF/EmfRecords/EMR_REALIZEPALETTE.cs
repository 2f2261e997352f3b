using GarsaNex.PAW.Emf2PDF.EmfObjects;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EMR_REALIZEPALETTE : EmRecord
    {
        public EMR_REALIZEPALETTE(EMFXmlWriter parent) : base(parent) { }


        /// <summary>
        /// This record is used directly to map the palette to the output device from the EMR_SELECTPALETTE record.
        /// </summary>
        /// <returns></returns>
        protected override bool WritePDF()
        {
            // Returns false, unlike the other records here, and draws nothing.
            return false;
        }
    }
}
