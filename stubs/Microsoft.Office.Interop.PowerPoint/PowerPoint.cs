// Stub of PowerPoint's interop assembly (Microsoft.Office.Interop.PowerPoint): the interfaces and delegates the
// PowerPoint converter calls, called members only, as properties or methods the way the callers use them.
// No behaviour here: the host (PowerPoint, or the stand-in in stubs/PowerPointStandIn) implements them.
using System.Collections;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public delegate void EApplication_PresentationCloseEventHandler(Presentation Pres);
    public delegate void EApplication_PresentationOpenEventHandler(Presentation Pres);

    public interface Application
    {
        Presentation ActivePresentation { get; }
        DocumentWindow ActiveWindow { get; }
        string Version { get; }
        void Activate();
        event EApplication_PresentationCloseEventHandler PresentationClose;
        event EApplication_PresentationOpenEventHandler PresentationOpen;
    }

    public interface PrintRange { }

    public interface Presentation
    {
        Slides Slides { get; }
        string FullName { get; }
        string Path { get; }
        MsoTriState Saved { get; set; }
        void Save();
        void Close();
        DocumentWindows Windows { get; }
        CustomXMLParts CustomXMLParts { get; }
        object BuiltInDocumentProperties { get; }
        PageSetup PageSetup { get; }
        MsoLanguageID DefaultLanguageID { get; set; }
        bool HasVBProject { get; }
        void ExportAsFixedFormat(string Path, PpFixedFormatType FixedFormatType,
            PpFixedFormatIntent Intent = PpFixedFormatIntent.ppFixedFormatIntentScreen,
            MsoTriState FrameSlides = MsoTriState.msoFalse,
            PpPrintHandoutOrder HandoutOrder = PpPrintHandoutOrder.ppPrintHandoutVerticalFirst,
            PpPrintOutputType OutputType = PpPrintOutputType.ppPrintOutputSlides,
            MsoTriState PrintHiddenSlides = MsoTriState.msoFalse, PrintRange PrintRange = null,
            PpPrintRangeType RangeType = PpPrintRangeType.ppPrintAll, string SlideShowName = "",
            bool IncludeDocProperties = false, bool KeepIRMSettings = true, bool DocStructureTags = true,
            bool BitmapMissingFonts = true, bool UseISO19005_1 = false, object ExternalExporter = null);
        void SaveCopyAs(string FileName, PpSaveAsFileType FileFormat = PpSaveAsFileType.ppSaveAsDefault,
            MsoTriState EmbedTrueTypeFonts = MsoTriState.msoTriStateMixed);
    }

    public interface PageSetup
    {
        float SlideHeight { get; }
        float SlideWidth { get; }
    }

    public interface DocumentWindows
    {
        DocumentWindow this[int Index] { get; }
    }

    public interface DocumentWindow
    {
        View View { get; }
        PpViewType ViewType { get; set; }
        Presentation Presentation { get; }
        Selection Selection { get; }
    }

    public interface View
    {
        PpViewType Type { get; }
        void GotoSlide(int Index);
    }

    public interface Selection
    {
        ShapeRange ShapeRange { get; }
        void Copy();
        void Unselect();
    }

    public interface Slides : IEnumerable
    {
        int Count { get; }
        Slide this[object Index] { get; }
    }

    public interface Slide
    {
        Shapes Shapes { get; }
        int SlideIndex { get; }
        int SlideNumber { get; }
        Master Master { get; }
        CustomLayout CustomLayout { get; }
        PpSlideLayout Layout { get; }
        SlideShowTransition SlideShowTransition { get; }
        Application Application { get; }
        void Select();
        void Export(string FileName, string FilterName, int ScaleWidth = 0, int ScaleHeight = 0);
    }

    public interface Master
    {
        Shapes Shapes { get; }
    }

    public interface CustomLayout
    {
        string Name { get; }
    }

    public interface SlideShowTransition
    {
        MsoTriState Hidden { get; }
        PpEntryEffect EntryEffect { get; }
    }

    public interface Shapes : IEnumerable
    {
        int Count { get; }
        Shape this[object Index] { get; }
        Shape AddPicture(string FileName, MsoTriState LinkToFile, MsoTriState SaveWithDocument, float Left, float Top,
            float Width = -1, float Height = -1);
        ShapeRange Range(object Index = null);
    }

    public interface GroupShapes : IEnumerable
    {
        int Count { get; }
        Shape this[object Index] { get; }
    }

    public interface ShapeRange : IEnumerable
    {
        int Count { get; }
        Shape Group();
    }

    public interface Shape
    {
        string Name { get; }
        int Id { get; }
        float Left { get; }
        float Top { get; }
        float Width { get; }
        float Height { get; }
        float Rotation { get; set; }
        MsoTriState Visible { get; }
        MsoShapeType Type { get; }
        MsoTriState HasTextFrame { get; }
        TextFrame TextFrame { get; }
        TextFrame2 TextFrame2 { get; }
        MsoTriState HasTable { get; }
        Table Table { get; }
        MsoTriState HasChart { get; }
        MsoTriState HasDiagram { get; }
        GroupShapes GroupItems { get; }
        Shape ParentGroup { get; }
        string AlternativeText { get; set; }
        OLEFormat OLEFormat { get; }
        TextEffectFormat TextEffect { get; }
        ActionSettings ActionSettings { get; }
        AnimationSettings AnimationSettings { get; }
        PlaceholderFormat PlaceholderFormat { get; }
        FillFormat Fill { get; }
        LineFormat Line { get; }
        PictureFormat PictureFormat { get; }
        MsoAutoShapeType AutoShapeType { get; }
        MsoShapeStyleIndex ShapeStyle { get; }
        PpMediaType MediaType { get; }
        int ZOrderPosition { get; }
        void ZOrder(MsoZOrderCmd ZOrderCmd);
        void Select(MsoTriState Replace = MsoTriState.msoTrue);
        void Copy();
        void Delete();
        void Export(string PathName, PpShapeFormat Filter, int ScaleWidth = 0, int ScaleHeight = 0,
            PpExportMode ExportMode = PpExportMode.ppRelativeToSlide);
        ShapeRange Ungroup();
    }

    public interface Chart { }

    public interface OLEFormat
    {
        string ProgID { get; }
        object Object { get; }
    }

    public interface TextEffectFormat
    {
        string FontName { get; }
        string Text { get; }
    }

    public interface AnimationSettings
    {
        MsoTriState Animate { get; }
    }

    public interface PlaceholderFormat
    {
        PpPlaceholderType Type { get; }
    }

    public interface ColorFormat
    {
        int RGB { get; }
    }

    public interface FillFormat
    {
        MsoFillType Type { get; }
        MsoTriState Visible { get; }
        ColorFormat ForeColor { get; }
        ColorFormat BackColor { get; }
        GradientStops GradientStops { get; }
    }

    public interface LineFormat
    {
        MsoTriState Visible { get; }
        ColorFormat ForeColor { get; }
    }

    public interface PictureFormat
    {
        float CropLeft { get; }
        float CropTop { get; }
        float CropRight { get; }
        float CropBottom { get; }
    }

    public interface TextFrame
    {
        TextRange TextRange { get; }
        MsoTriState HasText { get; }
        MsoTextOrientation Orientation { get; set; }
        float MarginTop { get; }
    }

    public interface TextFrame2
    {
        MsoTriState HasText { get; }
        TextRange2 TextRange { get; }
        ThreeDFormat ThreeD { get; }
    }

    public interface TextRange
    {
        string Text { get; }
        int Start { get; }
        int Length { get; }
        int Count { get; }
        float BoundLeft { get; }
        float BoundTop { get; }
        float BoundWidth { get; }
        float BoundHeight { get; }
        Font Font { get; }
        ParagraphFormat ParagraphFormat { get; }
        int IndentLevel { get; }
        MsoLanguageID LanguageID { get; }
        ActionSettings ActionSettings { get; }
        TextRange Paragraphs(int Start = -1, int Length = -1);
        TextRange Runs(int Start = -1, int Length = -1);
        TextRange Characters(int Start = -1, int Length = -1);
        TextRange Lines(int Start = -1, int Length = -1);
        void Select();
    }

    public interface Font
    {
        string Name { get; set; }
        float Size { get; }
        MsoTriState Bold { get; }
        MsoTriState Italic { get; }
        ColorFormat Color { get; }
    }

    public interface ParagraphFormat
    {
        BulletFormat Bullet { get; }
        float SpaceBefore { get; }
    }

    public interface BulletFormat
    {
        PpBulletType Type { get; }
        MsoTriState Visible { get; }
        PpNumberedBulletStyle Style { get; }
        int Character { get; }
        Font Font { get; }
    }

    public interface ActionSettings : IEnumerable
    {
        ActionSetting this[PpMouseActivation Index] { get; }
    }

    public interface ActionSetting
    {
        PpActionType Action { get; }
        Hyperlink Hyperlink { get; }
    }

    public interface Hyperlink
    {
        string Address { get; }
        string SubAddress { get; }
        string TextToDisplay { get; }
        MsoHyperlinkType Type { get; }
    }

    public interface Table
    {
        Rows Rows { get; }
        Columns Columns { get; }
        Cell Cell(int Row, int Column);
    }

    public interface Rows
    {
        int Count { get; }
    }

    public interface Columns
    {
        int Count { get; }
    }

    public interface Cell
    {
        Shape Shape { get; }
    }
}
