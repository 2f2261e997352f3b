/*
 * Records the colour management mode as an attribute. WritePDF ignores it, so the mode does not
 * affect output.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EMR_SETICMMODE : EmRecord
    {
        /// <summary>
        /// Casting an unlisted value to this enum still succeeds; it is just stored as a number.
        /// </summary>
        private enum enICMMode
        {
            ICM_OFF = 1,
            ICM_ON = 2,
            ICM_QUERY = 3,
            ICM_DONE_OUTSIDEDC = 4
        }

        public EMR_SETICMMODE(EMFXmlWriter parent)
            : base(parent)
        {
            this["ICMMode"] = (enICMMode)GetInt32();
        }

        protected override bool WritePDF()
        {
            return true;
        }
    }
}
