// Stub of PowerPoint's interop enums (Microsoft.Office.Interop.PowerPoint): the members the PowerPoint converter and
// the stand-in use, with PowerPoint's documented numeric values.
namespace Microsoft.Office.Interop.PowerPoint
{
    public enum PpViewType { ppViewNormal = 9 }

    public enum PpActionType
    {
        ppActionNone = 0, ppActionNextSlide = 1, ppActionPreviousSlide = 2, ppActionFirstSlide = 3,
        ppActionLastSlide = 4, ppActionHyperlink = 7
    }

    public enum PpBulletType { ppBulletNone = 0, ppBulletUnnumbered = 1, ppBulletNumbered = 2, ppBulletPicture = 3 }

    public enum PpNumberedBulletStyle
    {
        ppBulletStyleMixed = -2,
        ppBulletAlphaLCPeriod = 0, ppBulletAlphaUCPeriod = 1, ppBulletArabicParenRight = 2, ppBulletArabicPeriod = 3,
        ppBulletRomanLCParenBoth = 4, ppBulletRomanLCParenRight = 5, ppBulletRomanLCPeriod = 6, ppBulletRomanUCPeriod = 7,
        ppBulletAlphaLCParenBoth = 8, ppBulletAlphaLCParenRight = 9, ppBulletAlphaUCParenBoth = 10,
        ppBulletAlphaUCParenRight = 11, ppBulletArabicParenBoth = 12, ppBulletArabicPlain = 13,
        ppBulletRomanUCParenBoth = 14, ppBulletRomanUCParenRight = 15, ppBulletSimpChinPlain = 16,
        ppBulletSimpChinPeriod = 17, ppBulletCircleNumDBPlain = 18, ppBulletCircleNumWDWhitePlain = 19,
        ppBulletCircleNumWDBlackPlain = 20, ppBulletTradChinPlain = 21, ppBulletTradChinPeriod = 22,
        ppBulletArabicAlphaDash = 23, ppBulletArabicAbjadDash = 24, ppBulletHebrewAlphaDash = 25,
        ppBulletKanjiKoreanPlain = 26, ppBulletKanjiKoreanPeriod = 27, ppBulletArabicDBPlain = 28,
        ppBulletArabicDBPeriod = 29, ppBulletThaiAlphaPeriod = 30, ppBulletThaiAlphaParenRight = 31,
        ppBulletThaiAlphaParenBoth = 32, ppBulletThaiNumPeriod = 33, ppBulletThaiNumParenRight = 34,
        ppBulletThaiNumParenBoth = 35, ppBulletHindiAlphaPeriod = 36, ppBulletHindiNumPeriod = 37,
        ppBulletKanjiSimpChinDBPeriod = 38, ppBulletHindiNumParenRight = 39, ppBulletHindiAlpha1Period = 40
    }

    public enum PpPlaceholderType
    {
        ppPlaceholderTitle = 1, ppPlaceholderBody = 2, ppPlaceholderCenterTitle = 3, ppPlaceholderSubtitle = 4,
        ppPlaceholderVerticalTitle = 5, ppPlaceholderObject = 7
    }

    public enum PpMouseActivation { ppMouseClick = 1, ppMouseOver = 2 }

    public enum PpShapeFormat { ppShapeFormatJPG = 1, ppShapeFormatPNG = 2 }

    public enum PpExportMode { ppRelativeToSlide = 1, ppScaleXY = 4 }

    public enum PpSlideLayout { ppLayoutTitle = 1, ppLayoutText = 2, ppLayoutCustom = 32 }

    public enum PpSaveAsFileType { ppSaveAsDefault = 11 }

    public enum PpFixedFormatType { ppFixedFormatTypeXPS = 1, ppFixedFormatTypePDF = 2 }

    public enum PpFixedFormatIntent { ppFixedFormatIntentScreen = 1, ppFixedFormatIntentPrint = 2 }

    public enum PpPrintHandoutOrder { ppPrintHandoutVerticalFirst = 1, ppPrintHandoutHorizontalFirst = 2 }

    public enum PpPrintOutputType { ppPrintOutputSlides = 1 }

    public enum PpPrintRangeType { ppPrintAll = 1 }

    public enum PpEntryEffect { ppEffectNone = 0, ppEffectCut = 257 }

    public enum PpMediaType { ppMediaTypeOther = 1, ppMediaTypeSound = 2, ppMediaTypeMovie = 3 }
}
