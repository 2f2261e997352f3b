/*
 * String format option flags, each a single bit, combined with OR into one value and tested with
 * AND.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    /// <summary>
    /// Enumerate members describe a set of StringFormat flags 
    /// </summary>
    public enum enStringFormat : ulong
    {
        StringFormatDirectionRightToLeft  = 0x01,
        StringFormatDirectionVertical     = 0x02,
        StringFormatNoFitBlackBox         = 0x04,
        StringFormatDisplayFormatControl  = 0x20,
        StringFormatNoFontFallback        = 0x400,
        StringFormatMeasureTrailingSpaces = 0x0800,
        StringFormatNoWrap                = 0x1000,
        StringFormatLineLimit             = 0x2000,
        StringFormatNoClip                = 0x4000,
        /// <summary>
        /// 0x80000000 is bit 31 and a uint literal, which an int-based enum could not take without
        /// a cast; the ulong base holds it.
        /// </summary>
        StringFormatBypassGDI             = 0x80000000
    }
}
