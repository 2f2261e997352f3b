using iTextSharp.text;
using iTextSharp.text.pdf;

using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.EmfParser.EmfObjects;


namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    public class TextAlignmentMode
    {
        public const ulong TA_LEFT = 0x00000000;
        public const ulong TA_NOUPDATECP = 0x00000000;
        public const ulong TA_UPDATECP = 0x00000001;
        public const ulong TA_RIGHT = 0x00000002;
        public const ulong TA_CENTER = 0x00000006;
        public const ulong TA_TOP = 0x00000000;
        public const ulong TA_BOTTOM = 0x00000008;
        public const ulong TA_BASELINE = 0x000000018;
        public const ulong TA_RTLREADING = 0x00000100;
    }

    internal class EMR_SETTEXTALIGN : EmRecord
    {
        public EMR_SETTEXTALIGN(EMFXmlWriter parent)
            : base(parent)
        {

            uint value = this.GetUINT32();
            // Both the horizontal (left, center, right) and the vertical (top, baseline, bottom) flags
            // are kept; the chain below only names the horizontal or, failing that, vertical one.
            this["TextAlignmentModeID"] = (int)(value & (TextAlignmentMode.TA_CENTER | TextAlignmentMode.TA_BASELINE));

            // Order is important, need to check some value that include others more basic ones
            if ((value & TextAlignmentMode.TA_CENTER) == TextAlignmentMode.TA_CENTER)
            {
                this["TextAlignmentMode"] = "TA_CENTER";
            }
            else if ((value & TextAlignmentMode.TA_RIGHT) == TextAlignmentMode.TA_RIGHT)
            {
                this["TextAlignmentMode"] = "TA_RIGHT";
            }
            else if ((value & TextAlignmentMode.TA_BASELINE) == TextAlignmentMode.TA_BASELINE)
            {
                this["TextAlignmentMode"] = "TA_BASELINE";
            }
            else if ((value & TextAlignmentMode.TA_BOTTOM) == TextAlignmentMode.TA_BOTTOM)
            {
                this["TextAlignmentMode"] = "TA_BOTTOM";
            }
            else
            {
                this["TextAlignmentMode"] = "TA_LEFT";
            }
        }
        protected override bool WritePDF()
        {
            GSObject.TextAlign = GetUINT32Attribute("TextAlignmentModeID");
            return true;
        }
    }

}
