// Stub of Office's core interop types (Microsoft.Office.Core) that the PowerPoint converter uses and the decompiled
// Core files linked from 004 do not declare: called members only, Office's documented numeric values. Also the
// external fixed-format exporter interface (IMsoDocExporter) through which the host hands each page to an exporter.
using System;
using System.Collections;

namespace Microsoft.Office.Core
{
    public interface CustomXMLParts : IEnumerable
    {
        int Count { get; }
        CustomXMLPart this[object Index] { get; }
        CustomXMLParts SelectByNamespace(string NamespaceURI);
        CustomXMLPart Add(string XML = "", object SchemaCollection = null);
    }

    public interface CustomXMLPart
    {
        CustomXMLNode DocumentElement { get; }
        void Delete();
    }

    public interface CustomXMLNodes : IEnumerable
    {
        int Count { get; }
    }

    public interface CustomXMLNode
    {
        string BaseName { get; }
        string Text { get; set; }
        CustomXMLNodes Attributes { get; }
        CustomXMLNode SelectSingleNode(string XPath);
        void AppendChildSubtree(string XML);
        void AppendChildNode(string Name = "", string NamespaceURI = "",
            MsoCustomXMLNodeType NodeType = MsoCustomXMLNodeType.msoCustomXMLNodeElement, string NodeValue = "");
        void Delete();
    }

    public interface ColorFormat2
    {
        int RGB { get; }
    }

    public interface FillFormat2
    {
        MsoFillType Type { get; }
        ColorFormat2 ForeColor { get; }
    }

    public interface LineFormat2
    {
        MsoTriState Visible { get; }
    }

    public interface Font2
    {
        FillFormat2 Fill { get; }
        LineFormat2 Line { get; }
    }

    public interface BulletFormat2
    {
        MsoTriState Visible { get; }
    }

    public interface ParagraphFormat2
    {
        BulletFormat2 Bullet { get; }
    }

    public interface ThreeDFormat
    {
        MsoBevelType BevelTopType { get; }
        MsoBevelType BevelBottomType { get; }
    }

    public interface GradientStop
    {
        ColorFormat2 Color { get; }
    }

    public interface GradientStops
    {
        int Count { get; }
        GradientStop this[int Index] { get; }
    }

    /// <summary>
    /// Office's external fixed-format exporter: ExportAsFixedFormat's ExternalExporter argument. The host creates the
    /// document, hands every page as an enhanced metafile (HENHMETAFILE in Office; here the EMF's bytes), then
    /// finalizes.
    /// </summary>
    public interface IMsoDocExporter
    {
        void HrCreateDoc(string pwchFileName);
        void HrAddPageFromEmf(byte[] emf);
        void HrFinalize();
    }

    public enum MsoShapeStyleIndex { msoShapeStyleMixed = -2, msoShapeStyleNotAPreset = 0, msoShapeStyleNone = 10000 }

    /// <summary>
    /// Office's MsoBevelType also names a mixed value and many bevel presets. This stub names only
    /// msoBevelNone, so any other bevel read from BevelTopType or BevelBottomType arrives as a bare
    /// number that matches no member here.
    /// </summary>
    public enum MsoBevelType { msoBevelNone = 1 }

    public enum MsoAutoShapeType { msoShapeRectangle = 1, msoShapeOval = 9 }

    /// <summary>
    /// Office also defines msoBringInFrontOfText (4) and msoSendBehindText (5), which this stub
    /// leaves out.
    /// </summary>
    public enum MsoZOrderCmd { msoBringToFront = 0, msoSendToBack = 1, msoBringForward = 2, msoSendBackward = 3 }

    /// <summary>
    /// Office's enum goes on past these two with text, CDATA, processing-instruction, comment and
    /// document node types. Here only element and attribute can be named, for example as the
    /// NodeType given to AppendChildNode.
    /// </summary>
    public enum MsoCustomXMLNodeType { msoCustomXMLNodeElement = 1, msoCustomXMLNodeAttribute = 2 }

    /// <summary>
    /// Office also has msoTextOrientationMixed (-2), msoTextOrientationVerticalFarEast (4) and
    /// msoTextOrientationHorizontalRotatedFarEast (6), which this stub leaves out. A shape
    /// reporting one of them still casts to this enum, since C# enums accept any int, but it equals
    /// none of the names below.
    /// </summary>
    public enum MsoTextOrientation
    {
        msoTextOrientationHorizontal = 1, msoTextOrientationUpward = 2, msoTextOrientationDownward = 3,
        msoTextOrientationVertical = 5
    }

    public enum MsoLanguageID
    {
        msoLanguageIDNone = 0, msoLanguageIDNoProofing = 1024, msoLanguageIDArabic = 1025,
        msoLanguageIDBulgarian = 1026, msoLanguageIDCatalan = 1027, msoLanguageIDTraditionalChinese = 1028,
        msoLanguageIDCzech = 1029, msoLanguageIDDanish = 1030, msoLanguageIDGerman = 1031, msoLanguageIDGreek = 1032,
        msoLanguageIDEnglishUS = 1033, msoLanguageIDSpanish = 1034, msoLanguageIDFinnish = 1035,
        msoLanguageIDFrench = 1036, msoLanguageIDHebrew = 1037, msoLanguageIDHungarian = 1038,
        msoLanguageIDIcelandic = 1039, msoLanguageIDItalian = 1040, msoLanguageIDJapanese = 1041,
        msoLanguageIDKorean = 1042, msoLanguageIDDutch = 1043, msoLanguageIDNorwegianBokmol = 1044,
        msoLanguageIDPolish = 1045, msoLanguageIDRhaetoRomanic = 1047, msoLanguageIDRomanian = 1048,
        msoLanguageIDRussian = 1049, msoLanguageIDCroatian = 1050, msoLanguageIDSlovak = 1051,
        msoLanguageIDAlbanian = 1052, msoLanguageIDSwedish = 1053, msoLanguageIDThai = 1054,
        msoLanguageIDTurkish = 1055, msoLanguageIDUrdu = 1056, msoLanguageIDIndonesian = 1057,
        msoLanguageIDUkrainian = 1058, msoLanguageIDByelorussian = 1059, msoLanguageIDSlovenian = 1060,
        msoLanguageIDEstonian = 1061, msoLanguageIDLatvian = 1062, msoLanguageIDLithuanian = 1063,
        msoLanguageIDTajik = 1064, msoLanguageIDVietnamese = 1066, msoLanguageIDBasque = 1069,
        msoLanguageIDSesotho = 1072, msoLanguageIDTsonga = 1073, msoLanguageIDXhosa = 1076, msoLanguageIDZulu = 1077,
        msoLanguageIDAfrikaans = 1078, msoLanguageIDGeorgian = 1079, msoLanguageIDHindi = 1081,
        msoLanguageIDMaltese = 1082, msoLanguageIDGaelicScotland = 1084, msoLanguageIDYiddish = 1085,
        msoLanguageIDMalaysian = 1086, msoLanguageIDKazakh = 1087, msoLanguageIDKirghiz = 1088,
        msoLanguageIDSwahili = 1089, msoLanguageIDTurkmen = 1090, msoLanguageIDUzbekLatin = 1091,
        msoLanguageIDTatar = 1092, msoLanguageIDBengali = 1093, msoLanguageIDPunjabi = 1094,
        msoLanguageIDGujarati = 1095, msoLanguageIDOriya = 1096, msoLanguageIDTamil = 1097,
        msoLanguageIDTelugu = 1098, msoLanguageIDKannada = 1099, msoLanguageIDMalayalam = 1100,
        msoLanguageIDAssamese = 1101, msoLanguageIDMarathi = 1102, msoLanguageIDSanskrit = 1103,
        msoLanguageIDMongolian = 1104, msoLanguageIDTibetan = 1105, msoLanguageIDWelsh = 1106,
        msoLanguageIDBurmese = 1109, msoLanguageIDGalician = 1110, msoLanguageIDSindhi = 1113,
        msoLanguageIDSinhalese = 1115, msoLanguageIDInuktitut = 1117, msoLanguageIDAmharic = 1118,
        msoLanguageIDKashmiri = 1120, msoLanguageIDNepali = 1121, msoLanguageIDFrisianNetherlands = 1122,
        msoLanguageIDPashto = 1123, msoLanguageIDHausa = 1128, msoLanguageIDYoruba = 1130, msoLanguageIDOromo = 1138,
        msoLanguageIDGuarani = 1140, msoLanguageIDLatin = 1142, msoLanguageIDSomali = 1143,
        msoLanguageIDArabicIraq = 2049, msoLanguageIDSimplifiedChinese = 2052, msoLanguageIDSwissGerman = 2055,
        msoLanguageIDEnglishUK = 2057, msoLanguageIDMexicanSpanish = 2058, msoLanguageIDBelgianFrench = 2060,
        msoLanguageIDSwissItalian = 2064, msoLanguageIDBelgianDutch = 2067, msoLanguageIDNorwegianNynorsk = 2068,
        msoLanguageIDPortuguese = 2070, msoLanguageIDRomanianMoldova = 2072, msoLanguageIDRussianMoldova = 2073,
        msoLanguageIDSerbianLatin = 2074, msoLanguageIDSwedishFinland = 2077, msoLanguageIDGaelicIreland = 2108,
        msoLanguageIDUzbekCyrillic = 2115, msoLanguageIDSindhiPakistan = 2137, msoLanguageIDArabicEgypt = 3073,
        msoLanguageIDChineseHongKongSAR = 3076, msoLanguageIDGermanAustria = 3079, msoLanguageIDEnglishAUS = 3081,
        msoLanguageIDSpanishModernSort = 3082, msoLanguageIDFrenchCanadian = 3084,
        msoLanguageIDSerbianCyrillic = 3098, msoLanguageIDArabicLibya = 4097, msoLanguageIDChineseSingapore = 4100,
        msoLanguageIDGermanLuxembourg = 4103, msoLanguageIDEnglishCanadian = 4105,
        msoLanguageIDSpanishGuatemala = 4106, msoLanguageIDSwissFrench = 4108, msoLanguageIDArabicAlgeria = 5121,
        msoLanguageIDChineseMacaoSAR = 5124, msoLanguageIDGermanLiechtenstein = 5127,
        msoLanguageIDEnglishNewZealand = 5129, msoLanguageIDSpanishCostaRica = 5130,
        msoLanguageIDFrenchLuxembourg = 5132, msoLanguageIDArabicMorocco = 6145, msoLanguageIDEnglishIreland = 6153,
        msoLanguageIDSpanishPanama = 6154, msoLanguageIDFrenchMonaco = 6156, msoLanguageIDArabicTunisia = 7169,
        msoLanguageIDEnglishSouthAfrica = 7177, msoLanguageIDSpanishDominicanRepublic = 7178,
        msoLanguageIDFrenchWestIndies = 7180, msoLanguageIDArabicOman = 8193, msoLanguageIDEnglishJamaica = 8201,
        msoLanguageIDSpanishVenezuela = 8202, msoLanguageIDFrenchReunion = 8204, msoLanguageIDArabicYemen = 9217,
        msoLanguageIDEnglishCaribbean = 9225, msoLanguageIDSpanishColombia = 9226, msoLanguageIDArabicSyria = 10241,
        msoLanguageIDEnglishBelize = 10249, msoLanguageIDSpanishPeru = 10250, msoLanguageIDFrenchSenegal = 10252,
        msoLanguageIDArabicJordan = 11265, msoLanguageIDEnglishTrinidadTobago = 11273,
        msoLanguageIDSpanishArgentina = 11274, msoLanguageIDFrenchCameroon = 11276,
        msoLanguageIDArabicLebanon = 12289, msoLanguageIDEnglishZimbabwe = 12297, msoLanguageIDSpanishEcuador = 12298,
        msoLanguageIDFrenchCotedIvoire = 12300, msoLanguageIDArabicKuwait = 13313,
        msoLanguageIDEnglishPhilippines = 13321, msoLanguageIDSpanishChile = 13322, msoLanguageIDFrenchMali = 13324,
        msoLanguageIDArabicUAE = 14337, msoLanguageIDEnglishIndonesia = 14345, msoLanguageIDSpanishUruguay = 14346,
        msoLanguageIDFrenchMorocco = 14348, msoLanguageIDArabicBahrain = 15361, msoLanguageIDSpanishParaguay = 15370,
        msoLanguageIDFrenchHaiti = 15372, msoLanguageIDArabicQatar = 16385, msoLanguageIDSpanishBolivia = 16394,
        msoLanguageIDSpanishElSalvador = 17418, msoLanguageIDSpanishHonduras = 18442,
        msoLanguageIDSpanishNicaragua = 19466, msoLanguageIDSpanishPuertoRico = 20490
    }
}
