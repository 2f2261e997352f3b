/*
 * Comment record subtypes as explicit integers from 513 upward, internal to this assembly.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    internal enum enMSODOCEXCOMMENT
    {
        msodocexcommentExternalHyperlink = 513, //0x201
        msodocexcommentInternalHyperlink = 514, //0x202
        msodocexcommentColorInfo = 515, //0x203
        msodocexcommentColorMapEnable = 516, //0x204
        /// <summary>
        /// Values 517 and 518 have no member, so casting either yields an unnamed enum value.
        /// </summary>
        msodocexcommentBeginTextRun = 519, //0x207
        msodocexcommentEndTextRun = 520, //0x208
        msodocexcommentBeginStructNode = 521, //0x209
        msodocexcommentEndStructNode = 522, //0x20A
        msodocexcommentEPSColor = 523, //0x20B
        msodocexcommentEPSCMYKJPEG = 524, //0x20C
        msodocexcommentEPSSpotImage = 525, //0x20D
        msodocexcommentEPSStart = 526, //0x20E
        /// <summary>
        /// There is also no member for 527, which falls between EPSStart and this one.
        /// </summary>
        msodocexcommentExternalHyperlinkRctfv = 528, //0x210
        msodocexcommentInternalHyperlinkRctfv = 529, //0x211
        msodocexcommentUnicodeForNextTextOut = 530, //0x212
        msodocexcommentUnicodeForNextTextOutRTL = 531, //0x213
        msodocexcommentBeginTextRunRTL = 532
    }
}
