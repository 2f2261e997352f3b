/*
 * Reads the text alignment flags, records a name for the mode they select and, when written,
 * passes the alignment bits to the shared graphics state's TextAlign.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    /// <summary>
    /// TA_CENTER includes the TA_RIGHT bit and TA_BASELINE includes the TA_BOTTOM bit, which is why
    /// the checks below test the wider value first.
    /// </summary>
    public class TextAlignmentMode
    {
        public const ulong TA_LEFT = 0x00000000;
        public const ulong TA_RIGHT = 0x00000002;
        public const ulong TA_CENTER = 0x00000006;
        public const ulong TA_TOP = 0x00000000;
        public const ulong TA_BOTTOM = 0x00000008;
        public const ulong TA_BASELINE = 0x00000018;
        public const ulong TA_NOUPDATECP = 0x00000000;
        public const ulong TA_UPDATECP = 0x00000001;
        public const ulong TA_RTLREADING = 0x00000100;
    }
    internal class EMR_SETTEXTALIGN : EmRecord
    {
        public EMR_SETTEXTALIGN(EMFXmlWriter parent) : base(parent)
        {
            uint tms = GetUINT32();
            if ((tms & TextAlignmentMode.TA_CENTER) == TextAlignmentMode.TA_CENTER)
            { this["TextAlignmentModeID"] = 6; this["TextAlignmentMode"] = "TA_CENTER"; }
            else if ((tms & TextAlignmentMode.TA_RIGHT) == TextAlignmentMode.TA_RIGHT)
            { this["TextAlignmentModeID"] = 2; this["TextAlignmentMode"] = "TA_RIGHT"; }
            else if ((tms & TextAlignmentMode.TA_BASELINE) == TextAlignmentMode.TA_BASELINE)
            { this["TextAlignmentModeID"] = 24; this["TextAlignmentMode"] = "TA_BASELINE"; }
            else if ((tms & TextAlignmentMode.TA_BOTTOM) == TextAlignmentMode.TA_BOTTOM)
            { this["TextAlignmentModeID"] = 8; this["TextAlignmentMode"] = "TA_BOTTOM"; }
            else
            { this["TextAlignmentModeID"] = 0; this["TextAlignmentMode"] = "TA_LEFT"; }
            // This replaces the ID set above with the flags masked to 0x1E, keeping the horizontal
            // and vertical bits together and dropping TA_UPDATECP and TA_RTLREADING; e.g. 0x1A
            // stores the name TA_RIGHT but the ID 26.
            this["TextAlignmentModeID"] = (int)(tms & (TextAlignmentMode.TA_CENTER | TextAlignmentMode.TA_BASELINE));
        }

        protected override bool WritePDF()
        {
            GSObject.TextAlign = (uint)GetUINT32Attribute("TextAlignmentModeID");
            return true;
        }
    }
}
