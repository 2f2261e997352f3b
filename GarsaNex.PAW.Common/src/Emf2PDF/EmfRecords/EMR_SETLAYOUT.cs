/*
 * Stores the layout mode as an attribute. WritePDF ignores it, so direction and orientation flags
 * leave the drawing unchanged.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EMR_SETLAYOUT : EmRecord
    {
        /// <summary>
        /// The values are single bits, so several can be combined in one field.
        /// </summary>
        private enum enLayout
        {
            LAYOUT_RTL = 0x0001,
            LAYOUT_BTT = 0x0002,
            LAYOUT_VBH = 0x0004,
            LAYOUT_BITMAPORIENTATIONPRESERVED = 0x0008
        }

        public EMR_SETLAYOUT(EMFXmlWriter parent)
            : base(parent)
        {
            this["LayoutMode"] = (enLayout)GetInt32();
        }

        protected override bool WritePDF()
        {
            return true;
        }
    }
}
