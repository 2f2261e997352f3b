/*
 * Identifies the kinds of document-extension comment record by numeric code, covering hyperlinks,
 * color information, EPS data, text runs and structure nodes.
 */
namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    internal enum enMSODOCEXCOMMENT
    {
        msodocexcommentExternalHyperlink = 0x00000201,
        msodocexcommentInternalHyperlink = 0x00000202,
        msodocexcommentColorInfo         = 0x00000203,
        msodocexcommentColorMapEnable    = 0x00000204,
        /// <summary>
        /// Begin and end codes sit on adjacent values: 0x207/0x208 for text runs and 0x209/0x20A
        /// for structure nodes.
        /// </summary>
        msodocexcommentBeginTextRun      = 0x00000207,
        msodocexcommentEndTextRun        = 0x00000208,
        msodocexcommentBeginStructNode   = 0x00000209,
        msodocexcommentEndStructNode     = 0x0000020A,
        msodocexcommentEPSColor          = 0x0000020B,
        msodocexcommentEPSCMYKJPEG       = 0x0000020C,
        msodocexcommentEPSSpotImage      = 0x0000020D,
        msodocexcommentEPSStart          = 0x0000020E,
        /// <summary>
        /// No member uses 0x205, 0x206 or 0x20F, so these codes cast to unnamed values.
        /// </summary>
        msodocexcommentExternalHyperlinkRctfv = 0x00000210,
        msodocexcommentInternalHyperlinkRctfv = 0x00000211,
        msodocexcommentUnicodeForNextTextOut = 0x00000212,
        msodocexcommentUnicodeForNextTextOutRTL = 0x00000213,
        msodocexcommentBeginTextRunRTL = 0x00000214
    }
}
