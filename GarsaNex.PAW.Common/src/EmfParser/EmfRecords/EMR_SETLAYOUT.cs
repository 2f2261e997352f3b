/*
 * Reads the layout flags into an attribute; WritePDF ignores them and returns true.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;

using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.EmfParser.EmfObjects;


namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    internal class EMR_SETLAYOUT : EmRecord
    {
        /// <summary>
        /// Each value is a single bit, so a file can combine them. The enum has no Flags attribute,
        /// so a combination such as 3 is shown as a plain number.
        /// </summary>
        enum enLayout
        {
            LAYOUT_RTL                          = 0x00000001,
            LAYOUT_BTT                          = 0x00000002,
            LAYOUT_VBH                          = 0x00000004,
            LAYOUT_BITMAPORIENTATIONPRESERVED   = 0x00000008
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
