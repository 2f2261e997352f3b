// Stub of the outside assembly "Microsoft.Office.Interop.Word": the enumerations the callers use, with Word's
// documented numeric values (the converter prints some of them into IDs).
namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// Holds only part of Word's WdInformation; wdFrameIsSelected (11) and the members after
    /// wdWithInTable are absent, so such a value cast from an int has no name here and ToString
    /// gives its digits, e.g. "11".
    /// </summary>
    public enum WdInformation
    {
        wdActiveEndAdjustedPageNumber = 1, wdActiveEndSectionNumber = 2, wdActiveEndPageNumber = 3, wdNumberOfPagesInDocument = 4,
        wdHorizontalPositionRelativeToPage = 5, wdVerticalPositionRelativeToPage = 6, wdHorizontalPositionRelativeToTextBoundary = 7,
        wdVerticalPositionRelativeToTextBoundary = 8, wdFirstCharacterColumnNumber = 9, wdFirstCharacterLineNumber = 10,
        wdWithInTable = 12
    }

    public enum WdRectangleType
    {
        wdTextRectangle = 0, wdShapeRectangle = 1, wdMarkupRectangle = 2, wdMarkupRectangleButton = 3, wdPageBorderRectangle = 4,
        wdLineBetweenColumnRectangle = 5, wdSelection = 6, wdSystem = 7, wdMarkupRectangleArea = 8, wdReadingModeNavigation = 9,
        wdMarkupRectangleMoveMatch = 10, wdReadingModePanningArea = 11, wdMailNavArea = 12, wdDocumentControlRectangle = 13
    }

    public enum WdStoryType
    {
        wdMainTextStory = 1, wdFootnotesStory = 2, wdEndnotesStory = 3, wdCommentsStory = 4, wdTextFrameStory = 5,
        wdEvenPagesHeaderStory = 6, wdPrimaryHeaderStory = 7, wdEvenPagesFooterStory = 8, wdPrimaryFooterStory = 9,
        wdFirstPageHeaderStory = 10, wdFirstPageFooterStory = 11, wdFootnoteSeparatorStory = 12,
        wdFootnoteContinuationSeparatorStory = 13, wdFootnoteContinuationNoticeStory = 14, wdEndnoteSeparatorStory = 15,
        wdEndnoteContinuationSeparatorStory = 16, wdEndnoteContinuationNoticeStory = 17
    }

    public enum WdNoteNumberStyle
    {
        wdNoteNumberStyleArabic = 0, wdNoteNumberStyleUppercaseRoman = 1, wdNoteNumberStyleLowercaseRoman = 2,
        wdNoteNumberStyleUppercaseLetter = 3, wdNoteNumberStyleLowercaseLetter = 4, wdNoteNumberStyleSymbol = 9,
        wdNoteNumberStyleKanji = 10, wdNoteNumberStyleKanjiDigit = 11, wdNoteNumberStyleArabicFullWidth = 14,
        wdNoteNumberStyleKanjiTraditional = 16, wdNoteNumberStyleNumberInCircle = 18, wdNoteNumberStyleTradChinNum1 = 33,
        wdNoteNumberStyleTradChinNum2 = 34, wdNoteNumberStyleSimpChinNum1 = 37, wdNoteNumberStyleSimpChinNum2 = 38,
        wdNoteNumberStyleHanjaRead = 41, wdNoteNumberStyleHanjaReadDigit = 42, wdNoteNumberStyleHebrewLetter1 = 45,
        wdNoteNumberStyleArabicLetter1 = 46, wdNoteNumberStyleHebrewLetter2 = 47, wdNoteNumberStyleArabicLetter2 = 48,
        wdNoteNumberStyleHindiLetter1 = 49, wdNoteNumberStyleHindiLetter2 = 50, wdNoteNumberStyleHindiArabic = 51,
        wdNoteNumberStyleHindiCardinalText = 52, wdNoteNumberStyleThaiLetter = 53, wdNoteNumberStyleThaiArabic = 54,
        wdNoteNumberStyleThaiCardinalText = 55, wdNoteNumberStyleVietCardinalText = 56
    }

    public enum WdLineType { wdTextLine = 0, wdTableRow = 1 }

    public enum WdWrapType
    {
        wdWrapSquare = 0, wdWrapTight = 1, wdWrapThrough = 2, wdWrapNone = 3, wdWrapFront = 3, wdWrapTopBottom = 4,
        wdWrapBehind = 5, wdWrapInline = 7
    }

    /// <summary>
    /// Word's WdFieldType has many more members than these, e.g. wdFieldDate (31) and wdFieldTime
    /// (32).
    /// </summary>
    public enum WdFieldType
    {
        wdFieldEmpty = -1, wdFieldRef = 3, wdFieldIndexEntry = 4, wdFieldFootnoteRef = 5, wdFieldSet = 6, wdFieldIf = 7,
        wdFieldIndex = 8, wdFieldTOCEntry = 9, wdFieldStyleRef = 10, wdFieldSequence = 12, wdFieldTOC = 13,
        wdFieldPage = 33, wdFieldExpression = 34, wdFieldPageRef = 37, wdFieldNext = 41, wdFieldNextIf = 42,
        wdFieldFormula = 49, wdFieldGoToButton = 50, wdFieldMacroButton = 51, wdFieldEmbed = 58, wdFieldIncludePicture = 67,
        wdFieldFormTextInput = 70, wdFieldFormCheckBox = 71, wdFieldNoteRef = 72, wdFieldFormDropDown = 83,
        wdFieldOCX = 87, wdFieldHyperlink = 88, wdFieldHTMLActiveX = 91
    }

    public enum WdInlineShapeType
    {
        wdInlineShapeEmbeddedOLEObject = 1, wdInlineShapeLinkedOLEObject = 2, wdInlineShapePicture = 3,
        wdInlineShapeLinkedPicture = 4, wdInlineShapeOLEControlObject = 5, wdInlineShapeHorizontalLine = 6,
        wdInlineShapePictureHorizontalLine = 7, wdInlineShapeLinkedPictureHorizontalLine = 8, wdInlineShapePictureBullet = 9,
        wdInlineShapeScriptAnchor = 10, wdInlineShapeOWSAnchor = 11, wdInlineShapeChart = 12, wdInlineShapeDiagram = 13,
        wdInlineShapeLockedCanvas = 14, wdInlineShapeSmartArt = 15, wdInlineShapeWebVideo = 16
    }

    public enum WdCollapseDirection { wdCollapseEnd = 0, wdCollapseStart = 1 }

    /// <summary>
    /// Word also defines wdStatisticFarEastCharacters (6), which is absent here.
    /// </summary>
    public enum WdStatistic
    {
        wdStatisticWords = 0, wdStatisticLines = 1, wdStatisticPages = 2, wdStatisticCharacters = 3, wdStatisticParagraphs = 4,
        wdStatisticCharactersWithSpaces = 5
    }

    public enum WdAlertLevel { wdAlertsNone = 0, wdAlertsMessageBox = -2, wdAlertsAll = -1 }

    public enum WdCursorType { wdCursorWait = 0, wdCursorIBeam = 1, wdCursorNormal = 2, wdCursorNorthwestArrow = 3 }

    /// <summary>
    /// Word's WdConstants also has wdForward, wdBackward, wdAutoPosition, wdFirst and
    /// wdCreatorCode; only two members exist here.
    /// </summary>
    public enum WdConstants { wdUndefined = 9999999, wdToggle = 9999998 }

    public enum WdContentControlType
    {
        wdContentControlRichText = 0, wdContentControlText = 1, wdContentControlPicture = 2, wdContentControlComboBox = 3,
        wdContentControlDropdownList = 4, wdContentControlBuildingBlockGallery = 5, wdContentControlDate = 6,
        wdContentControlGroup = 7, wdContentControlCheckBox = 8, wdContentControlRepeatingSection = 9
    }

    /// <summary>
    /// Word also has the contextual, historical and discretional flags (2, 4, 8) and their
    /// combinations; here only None, Standard and All (15) exist.
    /// </summary>
    public enum WdLigatures { wdLigaturesNone = 0, wdLigaturesStandard = 1, wdLigaturesAll = 15 }

    /// <summary>
    /// Word also defines wdAlignParagraphJustifyMed (5), JustifyHi (7), JustifyLow (8) and
    /// ThaiJustify (9), which are absent here.
    /// </summary>
    public enum WdParagraphAlignment
    {
        wdAlignParagraphLeft = 0, wdAlignParagraphCenter = 1, wdAlignParagraphRight = 2, wdAlignParagraphJustify = 3,
        wdAlignParagraphDistribute = 4
    }

    public enum WdReadingOrder { wdReadingOrderRtl = 0, wdReadingOrderLtr = 1 }

    public enum WdHeaderFooterIndex { wdHeaderFooterPrimary = 1, wdHeaderFooterFirstPage = 2, wdHeaderFooterEvenPages = 3 }

    /// <summary>
    /// Word has more members, e.g. wdPropertyTemplate (6), which is why the values here skip from 5
    /// to 7.
    /// </summary>
    public enum WdBuiltInProperty
    {
        wdPropertyTitle = 1, wdPropertySubject = 2, wdPropertyAuthor = 3, wdPropertyKeywords = 4, wdPropertyComments = 5,
        wdPropertyLastAuthor = 7
    }

    public enum WdColorIndex
    {
        wdByAuthor = -1, wdAuto = 0, wdNoHighlight = 0, wdBlack = 1, wdBlue = 2, wdTurquoise = 3, wdBrightGreen = 4, wdPink = 5,
        wdRed = 6, wdYellow = 7, wdWhite = 8, wdDarkBlue = 9, wdTeal = 10, wdGreen = 11, wdViolet = 12, wdDarkRed = 13,
        wdDarkYellow = 14, wdGray50 = 15, wdGray25 = 16
    }

    public enum WdColor
    {
        wdColorAutomatic = -16777216, wdColorBlack = 0, wdColorBlue = 16711680, wdColorTurquoise = 16776960,
        wdColorBrightGreen = 65280, wdColorPink = 16711935, wdColorRed = 255, wdColorYellow = 65535, wdColorWhite = 16777215,
        wdColorDarkBlue = 8388608, wdColorTeal = 8421376, wdColorGreen = 32768, wdColorViolet = 8388736, wdColorDarkRed = 128,
        wdColorDarkYellow = 32896, wdColorGray50 = 8421504, wdColorGray25 = 12632256
    }

    /// <summary>
    /// Word also defines wdConflictView (8).
    /// </summary>
    public enum WdViewType
    {
        wdNormalView = 1, wdOutlineView = 2, wdPrintView = 3, wdPrintPreview = 4, wdMasterView = 5, wdWebView = 6, wdReadingView = 7
    }

    public enum WdFindWrap { wdFindStop = 0, wdFindContinue = 1, wdFindAsk = 2 }

    public enum WdCellVerticalAlignment { wdCellAlignVerticalTop = 0, wdCellAlignVerticalCenter = 1, wdCellAlignVerticalBottom = 3 }

    /// <summary>
    /// Word also defines wdGoToObject (9), wdGoToEquation (10), wdGoToPercent (12) and the
    /// proofing-error items, which are absent here.
    /// </summary>
    public enum WdGoToItem
    {
        wdGoToBookmark = -1, wdGoToSection = 0, wdGoToPage = 1, wdGoToTable = 2, wdGoToLine = 3, wdGoToFootnote = 4,
        wdGoToEndnote = 5, wdGoToComment = 6, wdGoToField = 7, wdGoToGraphic = 8, wdGoToHeading = 11
    }

    public enum WdGoToDirection { wdGoToLast = -1, wdGoToFirst = 1, wdGoToAbsolute = 1, wdGoToNext = 2, wdGoToRelative = 2, wdGoToPrevious = 3 }

    /// <summary>
    /// Word's WdUnits goes on past wdStory with wdScreen (7) through wdItem (16); none of those
    /// exist here.
    /// </summary>
    public enum WdUnits { wdCharacter = 1, wdWord = 2, wdSentence = 3, wdParagraph = 4, wdLine = 5, wdStory = 6 }

    public enum WdListType
    {
        wdListNoNumbering = 0, wdListListNumOnly = 1, wdListBullet = 2, wdListSimpleNumbering = 3, wdListOutlineNumbering = 4,
        wdListMixedNumbering = 5, wdListPictureBullet = 6
    }

    public enum WdExportFormat { wdExportFormatPDF = 17, wdExportFormatXPS = 18 }

    public enum WdExportOptimizeFor { wdExportOptimizeForPrint = 0, wdExportOptimizeForOnScreen = 1 }

    public enum WdExportRange { wdExportAllDocument = 0, wdExportSelection = 1, wdExportCurrentPage = 2, wdExportFromTo = 3 }

    public enum WdExportItem { wdExportDocumentContent = 0, wdExportDocumentWithMarkup = 7 }

    public enum WdExportCreateBookmarks
    {
        wdExportCreateNoBookmarks = 0, wdExportCreateHeadingBookmarks = 1, wdExportCreateWordBookmarks = 2
    }

    public enum WdProtectionType
    {
        wdNoProtection = -1, wdAllowOnlyRevisions = 0, wdAllowOnlyComments = 1, wdAllowOnlyFormFields = 2, wdAllowOnlyReading = 3
    }

    /// <summary>
    /// Word has many more shades and patterns, e.g. wdTexture10Percent (100).
    /// </summary>
    public enum WdTextureIndex { wdTextureNone = 0, wdTexture25Percent = 250, wdTexture50Percent = 500, wdTextureSolid = 1000 }

    public enum WdLineWidth
    {
        wdLineWidth025pt = 2, wdLineWidth050pt = 4, wdLineWidth075pt = 6, wdLineWidth100pt = 8, wdLineWidth150pt = 12,
        wdLineWidth225pt = 18, wdLineWidth300pt = 24, wdLineWidth450pt = 36, wdLineWidth600pt = 48
    }

    /// <summary>
    /// Only part of Word's WdLanguageID; e.g. wdArmenian (1067) is absent.
    /// </summary>
    public enum WdLanguageID
    {
        wdLanguageNone = 0, wdNoProofing = 1024, wdAfrikaans = 1078, wdAlbanian = 1052, wdAmharic = 1118, wdAssamese = 1101,
        wdArabic = 1025, wdArabicAlgeria = 5121, wdArabicBahrain = 15361, wdArabicEgypt = 3073, wdArabicIraq = 2049,
        wdArabicJordan = 11265, wdArabicKuwait = 13313, wdArabicLebanon = 12289, wdArabicLibya = 4097, wdArabicMorocco = 6145,
        wdArabicOman = 8193, wdArabicQatar = 16385, wdArabicSyria = 10241, wdArabicTunisia = 7169, wdArabicUAE = 14337,
        wdArabicYemen = 9217, wdBasque = 1069, wdBelgianDutch = 2067, wdBelgianFrench = 2060, wdBengali = 1093,
        wdBulgarian = 1026, wdBurmese = 1109, wdByelorussian = 1059, wdCatalan = 1027, wdChineseHongKongSAR = 3076,
        wdChineseMacaoSAR = 5124, wdChineseSingapore = 4100, wdCroatian = 1050, wdCzech = 1029, wdDanish = 1030, wdDutch = 1043,
        wdEnglishAUS = 3081, wdEnglishBelize = 10249, wdEnglishCanadian = 4105, wdEnglishCaribbean = 9225,
        wdEnglishIndonesia = 14345, wdEnglishIreland = 6153, wdEnglishJamaica = 8201, wdEnglishNewZealand = 5129,
        wdEnglishPhilippines = 13321, wdEnglishSouthAfrica = 7177, wdEnglishTrinidadTobago = 11273, wdEnglishUK = 2057,
        wdEnglishUS = 1033, wdEnglishZimbabwe = 12297, wdEstonian = 1061, wdFinnish = 1035, wdFrench = 1036,
        wdFrenchCameroon = 11276, wdFrenchCanadian = 3084, wdFrenchCotedIvoire = 12300, wdFrenchHaiti = 15372,
        wdFrenchLuxembourg = 5132, wdFrenchMali = 13324, wdFrenchMonaco = 6156, wdFrenchMorocco = 14348,
        wdFrenchReunion = 8204, wdFrenchSenegal = 10252, wdFrenchWestIndies = 7180, wdFrisianNetherlands = 1122,
        wdGaelicIreland = 2108, wdGaelicScotland = 1084, wdGalician = 1110, wdGeorgian = 1079, wdGerman = 1031,
        wdGermanAustria = 3079, wdGermanLiechtenstein = 5127, wdGermanLuxembourg = 4103, wdGreek = 1032, wdGuarani = 1140,
        wdGujarati = 1095, wdHausa = 1128, wdHebrew = 1037, wdHindi = 1081, wdHungarian = 1038, wdIcelandic = 1039,
        wdIndonesian = 1057, wdInuktitut = 1117, wdItalian = 1040, wdJapanese = 1041, wdKannada = 1099, wdKashmiri = 1120,
        wdKazakh = 1087, wdKirghiz = 1088, wdKorean = 1042, wdLatin = 1142, wdLatvian = 1062, wdLithuanian = 1063,
        wdMalayalam = 1100, wdMalaysian = 1086, wdMaltese = 1082, wdMarathi = 1102, wdMexicanSpanish = 2058,
        wdMongolian = 1104, wdNepali = 1121, wdNorwegianBokmol = 1044, wdNorwegianNynorsk = 2068, wdOriya = 1096,
        wdOromo = 1138, wdPashto = 1123, wdPolish = 1045, wdPortuguese = 2070, wdPortugueseBrazil = 1046, wdPunjabi = 1094,
        wdRhaetoRomanic = 1047, wdRomanian = 1048, wdRomanianMoldova = 2072, wdRussian = 1049, wdRussianMoldova = 2073,
        wdSanskrit = 1103, wdSerbianCyrillic = 3098, wdSerbianLatin = 2074, wdSesotho = 1072, wdSimplifiedChinese = 2052,
        wdSindhi = 1113, wdSindhiPakistan = 2137, wdSinhalese = 1115, wdSlovak = 1051, wdSlovenian = 1060, wdSomali = 1143,
        wdSpanish = 1034, wdSpanishModernSort = 3082, wdSpanishArgentina = 11274, wdSpanishBolivia = 16394,
        wdSpanishChile = 13322, wdSpanishColombia = 9226, wdSpanishCostaRica = 5130, wdSpanishDominicanRepublic = 7178,
        wdSpanishEcuador = 12298, wdSpanishElSalvador = 17418, wdSpanishGuatemala = 4106, wdSpanishHonduras = 18442,
        wdSpanishNicaragua = 19466, wdSpanishPanama = 6154, wdSpanishParaguay = 15370, wdSpanishPeru = 10250,
        wdSpanishPuertoRico = 20490, wdSpanishUruguay = 14346, wdSpanishVenezuela = 8202, wdSwahili = 1089, wdSwedish = 1053,
        wdSwedishFinland = 2077, wdSwissFrench = 4108, wdSwissGerman = 2055, wdSwissItalian = 2064, wdTajik = 1064,
        wdTamil = 1097, wdTatar = 1092, wdTelugu = 1098, wdThai = 1054, wdTibetan = 1105, wdTraditionalChinese = 1028,
        wdTsonga = 1073, wdTurkish = 1055, wdTurkmen = 1090, wdUkrainian = 1058, wdUrdu = 1056, wdUzbekCyrillic = 2115,
        wdUzbekLatin = 1091, wdVietnamese = 1066, wdWelsh = 1106, wdXhosa = 1076, wdYiddish = 1085, wdYoruba = 1130,
        wdZulu = 1077
    }
}
