// Stub of the outside assembly "Microsoft.Office.Interop.Word": the interfaces, enums and delegates the Word
// converter and its checkpoints call (called members only; enum values are Word's documented numbers).
// Interfaces carry [ComImport] so that C# lets callers leave out `ref` on COM arguments, as with the real
// interop assembly; their Guids are this stub's own, not Word's IIDs. Members Word exposes as parameterized
// properties are declared in the accessor form the callers use (get_Style(), get_Information(), set_Style()).
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    // Shadows System.Runtime.InteropServices.TypeIdentifierAttribute for the linked decompiled files (see office stub).
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Enum | AttributeTargets.Struct | AttributeTargets.Delegate)]
    internal sealed class TypeIdentifierAttribute : Attribute
    {
        public TypeIdentifierAttribute() { }
        /// <summary>
        /// Both arguments are dropped and the attribute has no Scope or Identifier properties,
        /// unlike the framework's TypeIdentifierAttribute, which keeps them.
        /// </summary>
        public TypeIdentifierAttribute(string scope, string identifier) { }
    }

    public delegate void ApplicationEvents4_DocumentBeforeSaveEventHandler(Document Doc, ref bool SaveAsUI, ref bool Cancel);
    public delegate void ApplicationEvents4_DocumentOpenEventHandler(Document Doc);

    /// <summary>
    /// This stub has no CoClass attribute, so new Application() does not compile against it; the
    /// interop assembly's Application carries a CoClass for ApplicationClass, and there it does
    /// compile. Its events are declared here directly, whereas the interop assembly gets them from
    /// ApplicationEvents4_Event.
    /// </summary>
    [ComImport, Guid("B466FC68-BA00-5592-8236-5BE8FBDC77A6")]
    public interface Application
    {
        string Version { get; }
        Document ActiveDocument { get; }
        Window ActiveWindow { get; }
        Documents Documents { get; }
        WdAlertLevel DisplayAlerts { get; set; }
        bool ScreenUpdating { get; set; }
        string StatusBar { get; set; }
        Selection Selection { get; }
        WordSystem System { get; }
        Options Options { get; }
        void Activate();
        float PointsToPixels(float Points, [Optional] ref object fVertical);
        event ApplicationEvents4_DocumentBeforeCloseEventHandler DocumentBeforeClose;
        event ApplicationEvents4_DocumentBeforeSaveEventHandler DocumentBeforeSave;
        event ApplicationEvents4_DocumentOpenEventHandler DocumentOpen;
    }

    [ComImport, Guid("A85AC91D-3937-51EC-AD5C-1BB9DEA3DB24")]
    public interface Documents : IEnumerable
    {
        int Count { get; }
        Document this[object Index] { get; }
    }

    [ComImport, Guid("58650A8A-9974-5827-9FA4-A2FB865491E9")]
    public interface Options { bool Pagination { get; set; } }

    [ComImport, Guid("BCBD8E0F-266D-50F2-AA69-7024092852AA")]
    // Word names this interface "System"; a type of that name imported by a `using` inside a namespace would hide the
    // System namespace in the callers, so the stub gives it another name (only the property Application.System is used).
    public interface WordSystem { WdCursorType Cursor { get; set; } }

    [ComImport, Guid("18783D87-0B06-5725-A7F7-FC98717D0483")]
    public interface Window
    {
        Application Application { get; }
        Document Document { get; }
        Panes Panes { get; }
        Pane ActivePane { get; }
        View View { get; }
        void ScrollIntoView(object obj, [Optional] ref object Start);
    }

    [ComImport, Guid("F5750E37-09D4-593C-9308-07334AB613CA")]
    public interface View
    {
        WdViewType Type { get; set; }
        bool Magnifier { get; set; }
    }

    [ComImport, Guid("7D09D4EA-4FE6-5AE3-8ABE-66351358B711")]
    public interface Panes : IEnumerable
    {
        int Count { get; }
        Pane this[int Index] { get; }
    }

    [ComImport, Guid("B9B594F7-D115-5686-8A5F-25077940F644")]
    public interface Pane { Pages Pages { get; } }

    [ComImport, Guid("26AEA41A-7C75-59C0-A7F2-3E0E4C838F6D")]
    public interface Pages : IEnumerable
    {
        int Count { get; }
        Page this[int Index] { get; }
    }

    [ComImport, Guid("08FBD9F0-5158-516E-A26A-64B317E9F127")]
    public interface Page
    {
        int Left { get; }
        int Top { get; }
        int Width { get; }
        int Height { get; }
        Rectangles Rectangles { get; }
        Breaks Breaks { get; }
        dynamic EnhMetaFileBits { get; }
        Application Application { get; }
    }

    [ComImport, Guid("3698B81B-A701-5C4B-A1CD-D402F5C0E148")]
    public interface Rectangles : IEnumerable
    {
        int Count { get; }
        Rectangle this[int Index] { get; }
    }

    [ComImport, Guid("8EF28DBF-370A-5AA1-A73F-E1B720B6011B")]
    public interface Rectangle
    {
        int Left { get; }
        int Top { get; }
        int Width { get; }
        int Height { get; }
        Range Range { get; }
        WdRectangleType RectangleType { get; }
        Lines Lines { get; }
    }

    [ComImport, Guid("A2170FDA-9A8F-5825-B8A6-67B2950C0A38")]
    public interface Lines : IEnumerable
    {
        int Count { get; }
        Line this[int Index] { get; }
    }

    [ComImport, Guid("CBBFEBC9-36ED-5546-AD6A-11F60F92683B")]
    public interface Line
    {
        int Left { get; }
        int Top { get; }
        int Width { get; }
        int Height { get; }
        Range Range { get; }
        WdLineType LineType { get; }
        Rectangles Rectangles { get; }
    }

    [ComImport, Guid("6262AA9C-4508-5E60-AEDB-DBD601A53046")]
    public interface _Document
    {
        string FullName { get; }
        string Name { get; }
        string Path { get; }
        bool Saved { get; set; }
        void Save();
        void Close([Optional] ref object SaveChanges, [Optional] ref object OriginalFormat, [Optional] ref object RouteDocument);
        Range Content { get; }
        Range Range([Optional] ref object Start, [Optional] ref object End);
        Characters Characters { get; }
        Words Words { get; }
        Paragraphs Paragraphs { get; }
        Tables Tables { get; }
        Fields Fields { get; }
        FormFields FormFields { get; }
        ContentControls ContentControls { get; }
        Hyperlinks Hyperlinks { get; }
        Footnotes Footnotes { get; }
        Endnotes Endnotes { get; }
        Lists Lists { get; }
        Shapes Shapes { get; }
        Sections Sections { get; }
        StoryRanges StoryRanges { get; }
        TablesOfContents TablesOfContents { get; }
        TablesOfFigures TablesOfFigures { get; }
        Comments Comments { get; }
        Revisions Revisions { get; }
        OMaths OMaths { get; }
        WdProtectionType ProtectionType { get; }
        bool TrackRevisions { get; set; }
        bool TrackMoves { get; set; }
        bool TrackFormatting { get; set; }
        bool ShowRevisions { get; set; }
        bool EmbedTrueTypeFonts { get; set; }
        bool SaveSubsetFonts { get; set; }
        int ComputeStatistics(WdStatistic Statistic, [Optional] ref object IncludeFootnotesAndEndnotes);
        void Repaginate();
        bool Undo([Optional] ref object Times);
        void UndoClear();
        void UpdateSummaryProperties();
        dynamic BuiltInDocumentProperties { get; }
        void ExportAsFixedFormat(string OutputFileName, WdExportFormat ExportFormat, bool OpenAfterExport, WdExportOptimizeFor OptimizeFor,
            WdExportRange Range, int From, int To, WdExportItem Item, bool IncludeDocProps, bool KeepIRM,
            WdExportCreateBookmarks CreateBookmarks, bool DocStructureTags, bool BitmapMissingFonts, bool UseISO19005_1,
            [Optional] ref object FixedFormatExtClassPtr);
        string WordOpenXML { get; }
        Window ActiveWindow { get; }
        Application Application { get; }
        Bookmarks Bookmarks { get; }
    }

    [ComImport, Guid("51861649-1D13-57EC-A4B3-4B6C15ED7B2F")]
    public interface Bookmarks : IEnumerable
    {
        int Count { get; }
        Bookmark this[object Index] { get; }
        bool Exists(string Name);
    }

    /// <summary>
    /// Empty apart from what it takes from _Document. The interop assembly's Document also inherits
    /// DocumentEvents2_Event, whose Open, New and Close events this stub lacks, and it has a
    /// CoClass for DocumentClass, which lets new Document() compile; against this stub neither can
    /// be used.
    /// </summary>
    [ComImport, Guid("DE62C2C2-C272-5A29-AC25-0C5B174A89D5")]
    public interface Document : _Document
    {
    }

    [ComImport, Guid("B23D2C40-510B-5B69-B26E-2293EA2526C1")]
    public interface Range
    {
        int Start { get; set; }
        int End { get; set; }
        string Text { get; set; }
        WdStoryType StoryType { get; }
        RangeInformation Information { get; }
        dynamic get_Information(WdInformation Type);
        Characters Characters { get; }
        Words Words { get; }
        Sentences Sentences { get; }
        Paragraphs Paragraphs { get; }
        Tables Tables { get; }
        Cells Cells { get; }
        Fields Fields { get; }
        FormFields FormFields { get; }
        Hyperlinks Hyperlinks { get; }
        InlineShapes InlineShapes { get; }
        ShapeRange ShapeRange { get; }
        Footnotes Footnotes { get; }
        Endnotes Endnotes { get; }
        FootnoteOptions FootnoteOptions { get; }
        EndnoteOptions EndnoteOptions { get; }
        Frames Frames { get; }
        Sections Sections { get; }
        ListParagraphs ListParagraphs { get; }
        ListFormat ListFormat { get; }
        Font Font { get; set; }
        ParagraphFormat ParagraphFormat { get; set; }
        dynamic get_Style();
        dynamic CharacterStyle { get; }
        dynamic ParagraphStyle { get; }
        WdColorIndex HighlightColorIndex { get; set; }
        WdLanguageID LanguageID { get; set; }
        PageSetup PageSetup { get; }
        Find Find { get; }
        Range Duplicate { get; }
        Document Document { get; }
        Application Application { get; }
        Range NextStoryRange { get; }
        int PreviousBookmarkID { get; }
        Shading Shading { get; }
        dynamic this[WdInformation Type] { get; }
        int MoveStart([Optional] ref object unit, [Optional] ref object count);
        int MoveEnd([Optional] ref object unit, [Optional] ref object count);
        string WordOpenXML { get; }
        bool InRange(Range Range);
        void SetRange(int Start, int End);
        void Collapse([Optional] ref object Direction);
        void Select();
        int Delete([Optional] ref object Unit, [Optional] ref object Count);
        void InsertBefore(string Text);
        void InsertXML(string XML, [Optional] ref object Transform);
    }

    // Word's parameterized property Information[WdInformation] as C# callers index it.
    [ComImport, Guid("43899985-0778-5875-9ACB-1695EE7DB4A2")]
    public interface RangeInformation
    {
        /// <summary>
        /// The interop assembly has no such interface: there Information is a COM indexed property
        /// that C# reads as Information[type] or get_Information(type). This stub fakes the indexed
        /// form with this indexer.
        /// </summary>
        dynamic this[WdInformation Type] { get; }
    }

    [ComImport, Guid("7F141DEE-9345-5F56-BA10-5E198F176315")]
    public interface Selection
    {
        int End { get; set; }
        void Copy();
        Range GoTo([Optional] ref object What, [Optional] ref object Which, [Optional] ref object Count, [Optional] ref object Name);
        Font Font { get; }
        RangeInformation Information { get; }
        dynamic get_Information(WdInformation Type);
        void Collapse([Optional] ref object Direction);
    }

    [ComImport, Guid("958714BB-1E5D-56FB-92FD-23BEF79ACF75")]
    public interface Characters : IEnumerable
    {
        int Count { get; }
        Range First { get; }
        Range Last { get; }
        Range this[int Index] { get; }
    }

    [ComImport, Guid("1E4238B7-AE56-555D-B0D4-2F031D3DD4F9")]
    public interface Words : IEnumerable
    {
        int Count { get; }
        Range this[int Index] { get; }
    }

    [ComImport, Guid("287364D9-1402-5604-B526-05DF71B1FE16")]
    public interface Sentences : IEnumerable
    {
        int Count { get; }
        Range First { get; }
    }

    [ComImport, Guid("DBF881AB-6D62-5607-A4FB-58B7302FF1B8")]
    public interface Paragraphs : IEnumerable
    {
        int Count { get; }
        Paragraph this[int Index] { get; }
    }

    [ComImport, Guid("8AFAE84A-3159-5879-B80D-4413A9BE2401")]
    public interface Paragraph
    {
        Range Range { get; }
        ParagraphFormat Format { get; set; }
        dynamic get_Style();
        float FirstLineIndent { get; set; }
        float LeftIndent { get; set; }
        float RightIndent { get; set; }
        float SpaceBefore { get; set; }
        WdReadingOrder ReadingOrder { get; set; }
    }

    [ComImport, Guid("1BAFCD3F-81D8-5132-BC3F-18791394A4B8")]
    public interface ParagraphFormat
    {
        WdParagraphAlignment Alignment { get; set; }
        float FirstLineIndent { get; set; }
        float SpaceBefore { get; set; }
        float SpaceAfter { get; set; }
    }

    [ComImport, Guid("41682328-94C7-549A-BBE4-FFD36D5A03F7")]
    public interface Font
    {
        string Name { get; set; }
        float Size { get; set; }
        int Bold { get; set; }
        int Italic { get; set; }
        WdColor Color { get; set; }
        WdColor UnderlineColor { get; set; }
        WdColor DiacriticColor { get; set; }
        Shading Shading { get; }
        WdLigatures Ligatures { get; set; }
    }

    [ComImport, Guid("93A7F4E7-FB89-58D6-90A2-9423DD41415D")]
    public interface Style : _StyleBase
    {
        string NameLocal { get; }
        dynamic BaseStyle { get; }
    }

    // Callers read the base style both as the property and in Word's accessor form get_BaseStyle().
    [ComImport, Guid("A4E39DCE-59C8-50FC-A5F6-5BF9CFCF4A9D")]
    public interface _StyleBase
    {
        dynamic get_BaseStyle();
    }

    [ComImport, Guid("D1DD1F97-FC17-5B29-8FE4-73064E673154")]
    public interface Tables : IEnumerable
    {
        int Count { get; }
        Table this[int Index] { get; }
    }

    [ComImport, Guid("3F867E33-CF7E-56A4-8E49-E5D1533F2E60")]
    public interface Table
    {
        string ID { get; set; }
        Range Range { get; }
        Application Application { get; }
        void Select();
        Shading Shading { get; }
        Borders Borders { get; set; }
        Rows Rows { get; }
        Columns Columns { get; }
        Tables Tables { get; }
    }

    [ComImport, Guid("5B0C1B38-7D4A-5E0F-9C59-6A3B1E2F4D70")]
    public interface ContentControls : IEnumerable { int Count { get; } }

    [ComImport, Guid("3E962199-610A-53F5-ACE0-B439E79E26B6")]
    public interface Rows : IEnumerable { int Count { get; } }

    [ComImport, Guid("F2A2A36B-4B1B-5C8D-9C7E-2D1E8F0A6B31")]
    public interface Row { Cells Cells { get; } int Index { get; } }

    [ComImport, Guid("951BD079-A72B-574E-A7D1-B6B3F6425588")]
    public interface Columns : IEnumerable { int Count { get; } }

    [ComImport, Guid("0EB61382-F06A-501D-BADA-BB510BC58890")]
    public interface Cells : IEnumerable
    {
        int Count { get; }
        Cell this[int Index] { get; }
    }

    [ComImport, Guid("139549F8-5C89-55CE-BB5A-2A7547A392A7")]
    public interface Cell
    {
        Range Range { get; }
        int RowIndex { get; }
        int ColumnIndex { get; }
        float Width { get; set; }
        float PreferredWidth { get; set; }
        float TopPadding { get; set; }
        float BottomPadding { get; set; }
        WdCellVerticalAlignment VerticalAlignment { get; set; }
        Tables Tables { get; }
    }

    [ComImport, Guid("717C6C92-74CA-5009-BE03-F0A90573E2B2")]
    public interface Fields : IEnumerable
    {
        int Count { get; }
        Field this[int Index] { get; }
        int Update();
    }

    [ComImport, Guid("0EE54297-1E1F-57E9-AA6A-FB8AF5EC2596")]
    public interface Field
    {
        WdFieldType Type { get; }
        Range Code { get; set; }
        Range Result { get; set; }
        bool Locked { get; set; }
        InlineShape InlineShape { get; }
        OLEFormat OLEFormat { get; }
        void Select();
    }

    [ComImport, Guid("9FBEE5F5-9392-59E2-9A60-398B449E0788")]
    public interface OLEFormat
    {
        string ClassType { get; set; }
        dynamic Object { get; }
    }

    [ComImport, Guid("88FC77CE-902C-5F18-B97F-D0DE6D03B9BD")]
    public interface FormFields : IEnumerable
    {
        int Count { get; }
        FormField this[object Index] { get; }
    }

    [ComImport, Guid("B6C58F67-2032-598E-BAFE-FF90019FE41E")]
    public interface FormField
    {
        string Name { get; set; }
        WdFieldType Type { get; }
        Range Range { get; }
        string HelpText { get; set; }
        string StatusText { get; set; }
        CheckBox CheckBox { get; }
        TextInput TextInput { get; }
        DropDown DropDown { get; }
        bool Enabled { get; set; }
        void Select();
    }

    [ComImport, Guid("5FA5B318-85F9-51A6-8C73-18793FC6AC22")]
    public interface CheckBox
    {
        bool Value { get; set; }
        bool Default { get; set; }
        float Size { get; set; }
    }

    [ComImport, Guid("839C26B1-118F-57E9-8101-EC64A7343BB1")]
    public interface TextInput
    {
        string Default { get; set; }
        int Width { get; set; }
    }

    [ComImport, Guid("0CB86E09-BA4C-5FE2-ACB5-170B656AE2B8")]
    public interface DropDown { ListEntries ListEntries { get; } }

    [ComImport, Guid("728AB9C3-8B1C-5FB4-8299-C91841B8EFE2")]
    public interface ListEntries : IEnumerable { int Count { get; } }

    [ComImport, Guid("8B377828-DA20-5E35-A176-1089ED6E2B0B")]
    public interface ListEntry { string Name { get; set; } }

    [ComImport, Guid("D528F47E-2E5C-5C88-B4AB-3534FD46B130")]
    public interface ContentControl
    {
        string ID { get; }
        string Title { get; set; }
        WdContentControlType Type { get; set; }
        Range Range { get; }
        ContentControlListEntries DropdownListEntries { get; }
    }

    [ComImport, Guid("1BDDE2A5-B68C-58D7-AD38-DAF85E2B2243")]
    public interface ContentControlListEntries : IEnumerable { int Count { get; } }

    [ComImport, Guid("D1A7D1AD-2ADD-59BD-ADBA-04A31026ED16")]
    public interface ContentControlListEntry { string Text { get; set; } }

    [ComImport, Guid("BADEC2A3-98F4-5192-9E20-C87D8524E4C7")]
    public interface Hyperlinks : IEnumerable
    {
        int Count { get; }
        Hyperlink Add(object Anchor, [Optional] ref object Address, [Optional] ref object SubAddress, [Optional] ref object ScreenTip,
            [Optional] ref object TextToDisplay, [Optional] ref object Target);
    }

    [ComImport, Guid("D242B284-6C06-561D-87B9-33B40A772680")]
    public interface Hyperlink
    {
        string Name { get; }
        string Address { get; set; }
        string SubAddress { get; set; }
        string ScreenTip { get; set; }
        string TextToDisplay { get; set; }
        Range Range { get; }
        MsoHyperlinkType Type { get; }
        Shape Shape { get; }
    }

    [ComImport, Guid("F8658030-4FF9-5F4C-B121-1126531610AF")]
    public interface InlineShapes : IEnumerable
    {
        int Count { get; }
        InlineShape this[int Index] { get; }
    }

    [ComImport, Guid("ABE118B8-EF24-5CC1-988D-02841F9736E0")]
    public interface InlineShape
    {
        Range Range { get; }
        WdInlineShapeType Type { get; }
        string AlternativeText { get; set; }
        int AnchorID { get; }
        int EditID { get; }
        float Width { get; set; }
        float Height { get; set; }
        Borders Borders { get; set; }
        Field Field { get; }
        TextEffectFormat TextEffect { get; set; }
        Application Application { get; }
        void Select();
    }

    [ComImport, Guid("605EC2D0-F230-5B16-8F1E-A885E72F7931")]
    public interface TextEffectFormat { MsoPresetTextEffect PresetTextEffect { get; set; } }

    [ComImport, Guid("8903A302-A8A6-5823-820F-EE2B14B6C688")]
    public interface Borders : IEnumerable
    {
        int Count { get; }
        WdLineWidth OutsideLineWidth { get; set; }
        WdColor InsideColor { get; set; }
        WdColor OutsideColor { get; set; }
    }

    [ComImport, Guid("70EE4FE9-2B7A-5905-BDAF-55BA1C852DD6")]
    public interface Shapes : IEnumerable
    {
        int Count { get; }
        Shape this[object Index] { get; }
    }

    [ComImport, Guid("FEE1F11A-29CF-531F-9F54-DF0085EEA754")]
    public interface Shape
    {
        int ID { get; }
        Range Anchor { get; }
        MsoShapeType Type { get; }
        string AlternativeText { get; set; }
        TextFrame TextFrame { get; }
        TextFrame2 TextFrame2 { get; }
        float Left { get; set; }
        float Top { get; set; }
        float Width { get; set; }
        float Height { get; set; }
        WrapFormat WrapFormat { get; }
        void Select([Optional] ref object Replace);
    }

    [ComImport, Guid("1AA2070F-FE07-51E7-979A-555D7168EB02")]
    public interface ShapeRange : IEnumerable
    {
        int Count { get; }
        Range Anchor { get; }
        MsoShapeType Type { get; }
        TextFrame TextFrame { get; }
        TextFrame2 TextFrame2 { get; }
        float Left { get; set; }
        float Top { get; set; }
        WrapFormat WrapFormat { get; }
        string AlternativeText { get; set; }
        void Select([Optional] ref object Replace);
    }

    [ComImport, Guid("EA9F3858-B9E6-5388-8F5B-10FD69B06C5C")]
    public interface TextFrame
    {
        int HasText { get; }
        Range TextRange { get; }
    }

    [ComImport, Guid("31336758-9C95-573D-920E-F71425B635DB")]
    public interface WrapFormat { WdWrapType Type { get; set; } }

    [ComImport, Guid("99D9261C-08AF-5997-B723-222C0E446F61")]
    public interface Footnotes : IEnumerable
    {
        int Count { get; }
        Footnote this[int Index] { get; }
    }

    [ComImport, Guid("C30B93BC-7CEF-57A5-9B09-69B5F3F2AC15")]
    public interface Footnote
    {
        Range Range { get; }
        Range Reference { get; }
        int Index { get; }
    }

    [ComImport, Guid("B61585A3-4B15-5940-BD49-CFCA156EBC4F")]
    public interface Endnotes : IEnumerable
    {
        int Count { get; }
        Endnote this[int Index] { get; }
    }

    [ComImport, Guid("F21213C7-7111-5FAF-BDF2-838CABF7D31B")]
    public interface Endnote
    {
        Range Range { get; }
        Range Reference { get; }
        int Index { get; }
    }

    [ComImport, Guid("55A73BEF-BFB3-5DEA-B788-A2C6F4C5E008")]
    public interface FootnoteOptions
    {
        WdNoteNumberStyle NumberStyle { get; set; }
        int StartingNumber { get; set; }
    }

    [ComImport, Guid("A61F97A2-3019-5E56-8AB8-D8B4F89F8BB3")]
    public interface EndnoteOptions
    {
        WdNoteNumberStyle NumberStyle { get; set; }
        int StartingNumber { get; set; }
    }

    [ComImport, Guid("EE304FCD-11DA-5F57-BA87-76358D55A2DC")]
    public interface Frames : IEnumerable
    {
        int Count { get; }
        Frame this[int Index] { get; }
    }

    [ComImport, Guid("249B9EA4-8573-58CC-8DB2-13E863135FA2")]
    public interface Frame
    {
        float HorizontalPosition { get; set; }
        float Width { get; set; }
    }

    [ComImport, Guid("3F67BEC7-91A9-59A1-9BED-CA8B12CDB1EE")]
    public interface Sections : IEnumerable
    {
        int Count { get; }
        Section this[int Index] { get; }
    }

    [ComImport, Guid("F167A2F5-0AD7-5463-940C-3CDA862DB7C5")]
    public interface Section
    {
        Range Range { get; }
        HeadersFooters Headers { get; }
        HeadersFooters Footers { get; }
        PageSetup PageSetup { get; set; }
    }

    [ComImport, Guid("D6AA0D38-11C6-5636-81EF-48D1AF4955DF")]
    public interface HeadersFooters : IEnumerable
    {
        int Count { get; }
        HeaderFooter this[WdHeaderFooterIndex Index] { get; }
    }

    [ComImport, Guid("EFC7E372-8869-5C2B-B1AD-7EB00FBD0EC9")]
    public interface HeaderFooter { Range Range { get; } }

    [ComImport, Guid("974DDCFC-094C-599D-BEEB-C73730CC0493")]
    public interface PageSetup
    {
        float TopMargin { get; set; }
        float BottomMargin { get; set; }
        float LeftMargin { get; set; }
        float RightMargin { get; set; }
        float PageWidth { get; set; }
        float PageHeight { get; set; }
        TextColumns TextColumns { get; set; }
        LineNumbering LineNumbering { get; set; }
    }

    [ComImport, Guid("9AD22657-BF29-51A2-8D14-B5F5FF765661")]
    public interface LineNumbering { int Active { get; set; } }

    [ComImport, Guid("4BD66AA3-7A85-5DEA-87D1-46168B7CA3BA")]
    public interface Shading
    {
        WdColor BackgroundPatternColor { get; set; }
        WdColorIndex BackgroundPatternColorIndex { get; set; }
        WdColor ForegroundPatternColor { get; set; }
        WdTextureIndex Texture { get; set; }
    }

    [ComImport, Guid("239FECBD-BBE4-5A83-9837-D40032D48A51")]
    public interface TextColumns : IEnumerable
    {
        int Count { get; }
        TextColumn this[int Index] { get; }
    }

    [ComImport, Guid("E3D9D59D-42D4-5B57-9BB0-0E63410C8A4C")]
    public interface TextColumn
    {
        float Width { get; set; }
        float SpaceAfter { get; set; }
    }

    [ComImport, Guid("00C6E326-5378-5AFA-815F-91CEF2445FD6")]
    public interface ListFormat
    {
        List List { get; }
        WdListType ListType { get; }
        int ListLevelNumber { get; set; }
        string ListString { get; }
        InlineShape ListPictureBullet { get; }
    }

    [ComImport, Guid("55AA312C-2B2B-517F-A47B-A00CEF26CC7F")]
    public interface Lists : IEnumerable
    {
        int Count { get; }
        List this[int Index] { get; }
    }

    [ComImport, Guid("77867AEE-99D2-5278-B079-9C7FBAE38590")]
    public interface List
    {
        Range Range { get; }
        ListParagraphs ListParagraphs { get; }
    }

    [ComImport, Guid("A7ADAB1C-2C24-58DE-B4A6-AA756A0DD9A6")]
    public interface ListParagraphs : IEnumerable
    {
        int Count { get; }
        Paragraph this[int Index] { get; }
    }

    [ComImport, Guid("8A6AFB02-8B44-5D73-884F-09834A92C8FC")]
    public interface StoryRanges : IEnumerable
    {
        int Count { get; }
        Range this[WdStoryType Index] { get; }
    }

    [ComImport, Guid("60045592-B890-57F8-8A0C-5137E6BA2A56")]
    public interface TablesOfContents : IEnumerable
    {
        int Count { get; }
        TableOfContents this[int Index] { get; }
    }

    [ComImport, Guid("3B115634-AF12-5AAB-8EFA-4A4DCCD16D3F")]
    public interface TableOfContents
    {
        Range Range { get; }
        void UpdatePageNumbers();
    }

    [ComImport, Guid("311C00AA-4F8E-5A00-9C60-DF1798E2B185")]
    public interface TablesOfFigures : IEnumerable
    {
        int Count { get; }
        TableOfFigures this[int Index] { get; }
    }

    [ComImport, Guid("F897554C-C9C3-5A44-83E0-019A0C0A5A69")]
    public interface TableOfFigures { Range Range { get; } }

    [ComImport, Guid("287D822F-6D70-5C4A-A3A3-39F01AB57959")]
    public interface Comments : IEnumerable { int Count { get; } }

    [ComImport, Guid("53ECE2AD-524E-5389-8F20-51D069794ECD")]
    public interface Revisions : IEnumerable { int Count { get; } }

    [ComImport, Guid("A43E7342-3143-51A4-BC46-D1877046828B")]
    public interface OMaths : IEnumerable { int Count { get; } }

    [ComImport, Guid("9C690016-4421-52D3-9C88-87FD30F9DDF4")]
    public interface Find
    {
        string Text { get; set; }
        bool Forward { get; set; }
        WdFindWrap Wrap { get; set; }
        bool Format { get; set; }
        bool MatchCase { get; set; }
        bool MatchWholeWord { get; set; }
        bool MatchWildcards { get; set; }
        void ClearFormatting();
        void set_Style([In] ref object prop);
        bool Execute([Optional] ref object FindText, [Optional] ref object MatchCase, [Optional] ref object MatchWholeWord,
            [Optional] ref object MatchWildcards, [Optional] ref object MatchSoundsLike, [Optional] ref object MatchAllWordForms,
            [Optional] ref object Forward, [Optional] ref object Wrap, [Optional] ref object Format, [Optional] ref object ReplaceWith,
            [Optional] ref object Replace, [Optional] ref object MatchKashida, [Optional] ref object MatchDiacritics,
            [Optional] ref object MatchAlefHamza, [Optional] ref object MatchControl);
    }
}
