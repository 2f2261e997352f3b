/*
 * Maps the metadata attribute names used in the XML to int values, and each member's Description
 * attribute holds the name as written. The first block counts up from ID = 0. Each later block
 * either adds fresh values, started by an explicit initializer such as TimeStamp + 1, visible + 3
 * or table_Merge_Activity + 1, or gives an existing attribute more spellings by setting the new
 * name equal to an existing member. Every alias repeats the Description of the member it equals,
 * so the value and the written name agree whichever identifier is used. Because many identifiers
 * share one value, Enum.ToString or Enum.GetName on such a value returns only one of them, and
 * this declaration does not fix which one.
 */
#region Using directives

using System.ComponentModel; 

#endregion

namespace System.Xml
{
    /// <summary>
    /// Enum that stores the order of attributes in XML, this should
    /// avoid the phisycal memory referece between 2 arrays.
    /// </summary>
    public enum enMetaTags
    {
        /// <summary>
        /// ID is fixed at 0, and each later member without an initializer is one more than the
        /// member before it, so GID is 1, LinkType 2 and PAGE_NUMBER 3. Inserting, removing or
        /// reordering a member in this first block moves the number of every member after it.
        /// Aliases follow by name, but anything that keeps the bare integers would no longer match.
        /// </summary>
        [Description("ID")]
        ID = 0,
        [Description("GID")]
        GID,
        [Description("LinkType")]
        LinkType,
        /// <summary>
        /// Written pageNo, not under the identifier. Its value 3 is shared by nine aliases below:
        /// Page, page, PageNo, pageNo, pageIndex, PageNumber, etPageNumber, TAG_PAGE_NUMBER and
        /// enPageNum.
        /// </summary>
        [Description("pageNo")]
        PAGE_NUMBER,
        /// <summary>
        /// Value 4, also reached as artifact, eArtifact, ARTIFACT and MetaArtifact. ArtifactNode,
        /// PageArtifact, Artifact_Type and etArtifactID are separate members, each with its own
        /// value and written name.
        /// </summary>
        [Description("artifact")]
        Artifact,
        /// <summary>
        /// Value 5, also reached as TAG_FORMULA, eFormula, FORMULA and MetaFormula.
        /// PAW_NS_IS_FORMULA and MATHDETECT are different values.
        /// </summary>
        [Description("formula")]
        Formula,
        /// <summary>
        /// alt-text needs to be extracted from the PDF [original]
        /// </summary>
        [Description("plainAltText")]
        PlainAltText,
        /// <summary>
        /// PDF alt tag
        /// </summary>
        [Description("pdfAltText")]
        PDFAltText,
        /// <summary>
        /// Value 8, also reached as TAG_IS_INLINE, eInline, INLINE and MetaInListing, all written
        /// inline. PAW_NS_TEXT_INLINE, isInlineShape and the Placement aliases are separate values.
        /// </summary>
        [Description("inline")]
        Inline,
        /// <summary>
        /// The written name is validate, not Validated. Value 9 is shared by eAlt_Validated, SAVED,
        /// ValidatedByUser and approved. Verified and PAW_NS_VALIDATED are separate members, so
        /// testing one of them says nothing about the others.
        /// </summary>
        [Description("validate")]
        Validated,
        /// <summary>
        /// Start is 10, and CStartIndex, CursorStart, OldCursor, cursor, START_INDEX, TAG_START,
        /// ShowStart, StartPosition, tStart, enStart, SeDNST, START and start all equal it. Since
        /// these are one constant, a switch over enMetaTags may carry a case for only one of them.
        /// A second label such as case START next to case Start is a duplicate case label and does
        /// not compile.
        /// </summary>
        [Description("start")]
        Start,
        /// <summary>
        /// End is 11, shared by CEndIndex, Cursor, CursorEnd, etEnd, END_INDEX, TAG_END, ShowEnd,
        /// EndPosition, tEnd, enEnd, SeDNED, xmlcursor, END and end. A Dictionary keyed by
        /// enMetaTags treats all of these as one key, so adding under two of the names either
        /// overwrites through the indexer or throws from Add.
        /// </summary>
        [Description("end")]
        End,
        [Description("story")]
        Story,
        /// <summary>
        /// Type is 13 and is also reached as OID, oid, ObjectID, STORY_TYPE, HashIdentifier,
        /// hashID, TAG_STORY_HASH_IDENTIFIER, etType, ST, TYPE and type. Here the names that differ
        /// only in case share one value, unlike Level and level or altText and alttext.
        /// </summary>
        [Description("type")]
        Type,
        [Description("indent")]
        Indent,
        [Description("index")]
        Index,
        /// <summary>
        /// Text is 16, also reached as TEXT_DATA, TAG_CONTENT, enText and text. TextOnly, ListText,
        /// ParentText and displayText are different values.
        /// </summary>
        [Description("text")]
        Text,
        [Description("cleanup")]
        Cleanup,
        [Description("listLevelNumber")]
        ListLevelNumber,
        [Description("listNumbering")]
        ListNumbering,
        [Description("listType")]
        ListType,
        /// <summary>
        /// Name is 21. Its only alias, enStartPosition, equals Name rather than Start, so that
        /// identifier resolves to 21 and the written name name, not to the start attribute.
        /// </summary>
        [Description("name")]
        Name,
        /// <summary>
        /// Left, Top, Right and Bottom are 22, 23, 24 and 25. Several alias sets map onto these
        /// four in the same order: x1, y1, x2, y2 and enX1, enY1, enX2, enY2 give 22 to 25. HTop,
        /// VTop, HBottom and VBottom do too, so HTop equals Left and HBottom equals Right.
        /// </summary>
        [Description("left")]
        Left,
        [Description("top")]
        Top,
        [Description("right")]
        Right,
        /// <summary>
        /// Bottom is 25 and is also written for ObjectBottom, etBoundaryB, hyeb, TAG_BOTTOM,
        /// bottom, y2, VBottom and enY2. FORM_ELEMENT_BOTTOM, Bottom_i and modBottom each have a
        /// value of their own.
        /// </summary>
        [Description("bottom")]
        Bottom,
        [Description("label")]
        Label,
        [Description("pages")]
        Pages,
        [Description("author")]
        Author,
        [Description("LastAuthor")]
        LastAuthor,
        [Description("subject")]
        Subject,
        [Description("title")]
        Title,
        [Description("keywords")]
        Keywords,
        [Description("language")]
        Language,
        [Description("subaddress")]
        Subaddress,
        [Description("address")]
        Address,
        /// <summary>
        /// xPath is 36. XPath, which differs only in its first letter's case, is the same value, as
        /// are BBox, BBx, CoordsXPath, etBoundary and TAG_X_PATH; each of them reads and writes the
        /// xPath attribute.
        /// </summary>
        [Description("xPath")]
        xPath,
        /// <summary>
        /// yPath is 37, shared by YPath, BBy, YBox, CoordsYPath, etRotatedBoundary and TAG_Y_PATH.
        /// </summary>
        [Description("yPath")]
        yPath,
        [Description("isChart")]
        isChart,
        /// <summary>
        /// Layer is 39. ActualTextIsProper, Block, ElemStart, IsTableOrList, Level, etLayer,
        /// Z_INDEX and layer all equal it and write the layer attribute. level and layernumber in
        /// the Word list are separate values with their own names, so Level and level cannot stand
        /// in for each other.
        /// </summary>
        [Description("layer")]
        Layer,
        /// <summary>
        /// DataType is 40, shared by ActualTextType, Any, IsTableOrListType, LevelName, etDataType,
        /// ELEMENT_TYPE, TAG_STORY_TYPE and dataType. STORY_TYPE equals Type instead, so STORY_TYPE
        /// and TAG_STORY_TYPE write different attributes.
        /// </summary>
        [Description("dataType")]
        DataType,
        [Description("textLength")]
        TextLength,
        /// <summary>
        /// PrintOrder is 42. PRINT_ORDER, TAG_PRINT_ORDER, printOrder and printorder equal it,
        /// while AfterPrintOrder and FigurePrintOrder are separate values.
        /// </summary>
        [Description("printOrder")]
        PrintOrder,
        /// <summary>
        /// FieldName is 43 and DataName equals it. FORM_ELEMENT_NAME and FieldType are other
        /// values.
        /// </summary>
        [Description("FieldName")]
        FieldName,
        [Description("FieldType")]
        FieldType,
        /// <summary>
        /// value of an TextField (non-form based use)
        /// </summary>
        [Description("value")]
        Value,
        /// <summary>
        /// DefaultValue is 46 and DataDefValue equals it. FORM_ELEMENT_DEFAULT_ELEMENT_NAME_VALUE
        /// is a separate member.
        /// </summary>
        [Description("defaultValue")]
        DefaultValue,
        /// <summary>
        /// MaxLen is 47. DataMaxlen, enMaxLength, FieldMaxLength, Metatag_FORM_MAX_LENGTH and MAX
        /// all equal it, while PAW_NS_FIELD_MAXLENGTH has its own value and written name.
        /// </summary>
        [Description("MaxLen")]
        MaxLen,
        /// <summary>
        /// xtop is 48 and ytop equals it, so the identifier ytop writes the xtop attribute; no
        /// member's written name is ytop.
        /// </summary>
        [Description("xtop")]
        xtop,
        /// <summary>
        /// xbottom is 49, and ybottom likewise writes xbottom. xleft and xright have no such
        /// aliases.
        /// </summary>
        [Description("xbottom")]
        xbottom,
        [Description("xleft")]
        xleft,
        [Description("xright")]
        xright,
        /// <summary>
        /// FontName to FontItalic are 52 to 55. DataFontName, DataFontSize, DataFontBold and
        /// DataFontItalic equal them one for one, and the FORM_ELEMENT_FONT_ members form a
        /// separate set of values.
        /// </summary>
        [Description("FontName")]
        FontName,
        [Description("FontSize")]
        FontSize,
        [Description("FontBold")]
        FontBold,
        [Description("FontItalic")]
        FontItalic,
        /// <summary>
        /// ToolTip is 56 and DataHelp equals it, written ToolTip. HelpText, LabelTooltip and
        /// PAW_NS_FIELD_HELP_STRING are separate members.
        /// </summary>
        [Description("ToolTip")]
        ToolTip,
        [Description("FontColor")]
        FontColor,
        /// <summary>
        /// BgColor is 58 and DataBackgroundColor equals it. BackgroundColor in the Word list is a
        /// different value, and pageColor equals that one, so the page and data background names
        /// write different attributes.
        /// </summary>
        [Description("BgColor")]
        BgColor,
        /// <summary>
        /// SubmitType is 59 and DataSubmitType equals it. FieldSubmitType, enSubmitType,
        /// Metatag_SUBMIT_TYPE and SUBMITTYPE equal BUTTON_ACTION_METHOD instead, so they never
        /// compare equal to SubmitType.
        /// </summary>
        [Description("SubmitType")]
        SubmitType,
        /// <summary>
        /// for google indexing, the submit url need to be provided
        /// </summary>
        [Description("SubmitURL")]
        SubmitURL,
        [Description("tleft")]
        tleft,
        [Description("Parts")]
        Parts,
        [Description("Order")]
        Order,
        [Description("Artifact_Type")]
        Artifact_Type,
        [Description("Artifact_Subtype")]
        Artifact_Subtype,
        /// <summary>
        /// Indicates whether the artifact has been attached to a neighbor or not. For Example : a header content may be spread across different paragraphs
        /// </summary>
        [Description("Attached")]
        Attached,
        /// <summary>
        /// PageWidth and PageHeight are consecutive values. PageWidthPoints and pageWidth equal
        /// PageWidth, and PageHeightPoints and pageHeight equal PageHeight.
        /// </summary>
        [Description("PageWidth")]
        PageWidth,
        [Description("PageHeight")]
        PageHeight,
        /// <summary>
        /// The identifier is PDFTag but the written name is pdftag. pdfTag, pdftag and
        /// TAG_SUBSTITUTED_VALUE equal it, while PAW_NS_PDF_TAG and Tag are other values.
        /// </summary>
        [Description("pdftag")]
        PDFTag,
        /// <summary>
        /// textAlignment is the only alias of TextAlignment. TextAlignOrientation equals Placement,
        /// and Alignment and FORM_ELEMENT_ALIGNMENT are separate values.
        /// </summary>
        [Description("TextAlignment")]
        TextAlignment,
        /// <summary>
        /// Empty is an ordinary member with a nonzero value. The zero value is ID, so
        /// default(enMetaTags) or (enMetaTags)0 reads as ID, or as whichever of its aliases
        /// ToString picks, and never as Empty.
        /// </summary>
        [Description("Empty")]
        Empty,
        [Description("bookmark")]
        Bookmark,
        [Description("isBookmarkSet")]
        isBookmarkSet,
        /// <summary>
        /// language of text
        /// </summary>
        [Description("Lang")]
        Lang,
        /// <summary>
        /// Identification of for a repeated region.
        /// </summary>
        [Description("Section")]
        Section,
        /// <summary>
        /// Inset/InLine placement for extracted Alt-Text
        /// </summary>
        [Description("Placement")]
        Placement,
        /// <summary>
        /// No Tag
        /// </summary>
        [Description("NoTag")]
        NoTag,
        /// <summary>
        /// PageBackground ID is specified on the page else (if ID=-1 otherwise)
        /// </summary>
        [Description("PageBackground")]
        PageBackground,
        /// <summary>
        /// Header/Footer cell usage
        /// </summary>
        [Description("Used")]
        Used,
        /// <summary>
        /// GirdBefore value from the table structure
        /// </summary>
        [Description("GridBefore")]
        GridBefore,
        /// <summary>
        /// Row index for a paritcular cell
        /// </summary>
        [Description("Row")]
        Row,
        /// <summary>
        /// Coloum index for a paritcular cell
        /// </summary>
        [Description("Col")]
        Col,
        /// <summary>
        /// Bool specifies whether the row or column should be excluded, mainly done to
        /// exclude footers
        /// </summary>
        [Description("Exclude")]
        Exclude,
        /// <summary>
        /// CellID of header cell, if there are two header for a particular cell, the ids will be specified
        /// in this attribute along with ';' as delimmiter
        /// </summary>
        [Description("LinkedHeaders")]
        LinkedHeaders,
        /// <summary>
        /// Cell ID
        /// </summary>
        [Description("CellID")]
        CellID,
        [Description("Completed")]
        Completed,
        /// <summary>
        /// Help text to be considered by the user while filling up the text.
        /// </summary>
        [Description("HelpText")]
        HelpText,
        /// <summary>
        /// Width of the Form Control.
        /// </summary>
        [Description("Width")]
        Width,
        /// <summary>
        /// Height of the Form Control.
        /// </summary>
        [Description("Height")]
        Height,
        /// <summary>
        /// Unit in which the width and the Height of the form control is specified.
        /// Eg. Pixels, Percentage etc.
        /// </summary>
        [Description("Unit")]
        Unit,
        /// <summary>
        /// What type if event is to be associated with the form control, i.e.
        /// eg. on click, on hit, etc.
        /// </summary>
        [Description("ActionType")]
        ActionType,
        /// <summary>
        /// Script to be associated with the event for the form control, so as to
        /// produce required behaviour of the control when the event is fired.
        /// </summary>
        [Description("ActionScript")]
        ActionScript,
        [Description("style")]
        Style,
        /// <summary>
        /// Header and its alias header are one value. HeaderCell, HeaderIDs and
        /// PAW_NS_TABLE_CELL_HEADER are separate members.
        /// </summary>
        [Description("Header")]
        Header,
        /// <summary>
        /// scope is the only alias of Scope. CellHeaderScope, which tableHeaderDirection equals,
        /// and PAW_NS_TABLE_CELL_SCOPE are separate values.
        /// </summary>
        [Description("Scope")]
        Scope,
        /// <summary>
        /// Range of cells applicable for a header cell
        /// </summary>
        [Description("Range")]
        Range,
        /// <summary>
        /// No of columns actually reperesented by the Column header, this may be bigger than the colspan of the column.
        /// </summary>
        [Description("HCols")]
        HCols,
        /// <summary>
        /// No of rows actually reperesented by the Row header, this may be bigger than the rowspan of the column.
        /// </summary>
        [Description("HRows")]
        HRows,
        [Description("Verified")]
        Verified,
        /// <summary>
        /// speak text
        /// </summary>
        [Description("SpeakText")]
        SpeakText,
        /// <summary>
        /// ColSpan and colspan are one value. ColumnSpan in the Word list is a different value,
        /// just as ColumnIndex differs from Col.
        /// </summary>
        [Description("ColSpan")]
        ColSpan,
        /// <summary>
        /// RowSpan and rowspan are one value. RowIndex is a different value, and tableCellRow
        /// equals Row, not RowSpan.
        /// </summary>
        [Description("RowSpan")]
        RowSpan,
        [Description("bgID")]
        bgID,
        /// <summary>
        /// ParentID is also reached as ParentId, parentId and TAG_PARENT_ID. Parent,
        /// ParentFigureID, ParentText and TableOrListParentId are separate members.
        /// </summary>
        [Description("ParentID")]
        ParentID,
        [Description("Group")]
        Group,
        [Description("PP")]
        PP,
        /// <summary>
        /// XPalinAltText is reached through alt, AltDescription, AltText and altText. ALTTEXT and
        /// TAG_ALTERNATE_TEXT equal altText and so, one step removed, equal it too; all of these
        /// write XPalinAltText.
        /// </summary>
        [Description("XPalinAltText")]
        XPalinAltText,
        [Description("HasKids")]
        HasKids,
        /// <summary>
        /// to be used by the PDF tag extractor
        /// </summary>
        [Description("ActualText")]
        ActualText,      
        /// <summary>
        /// annotation quadPoints
        /// </summary>
        [Description("quadPoints")]
        quadPoints,
        [Description("rectangle")]
        rectangle,
        /// <summary>
        /// When string matching is performed using speach text, we need XPATH
        /// as well as the XML order
        /// </summary>
        [Description("SortOrder")]
        SortOrder,
        /// <summary>
        /// Rotation specified for a content
        /// </summary>
        [Description("Rotation")]
        Rotation,
        /// <summary>
        /// RotationCenterX can be specified if Rotation is given in the document
        /// </summary>
        [Description("RotationCenterX")]
        RotationCenterX,
        /// <summary>
        /// RotationCenterY can be specified if Rotation is given in the document
        /// </summary>
        [Description("RotationCenterY")]
        RotationCenterY,
        [Description("Options")]
        Options,
        /// <summary>
        /// The identifier is Verifiers, but it is written verifiers in lower case.
        /// </summary>
        [Description("verifiers")]
        Verifiers,
        /// <summary>
        /// Unicode value stored, for combined letter the unicode value will be stored
        /// </summary>
        [Description("unicode")]
        UNICODE,
        [Description("tag")]
        Tag,
        /// <summary>
        /// The identifier w_val stands for the written name w:val, because a colon cannot appear in
        /// a C# identifier. The colon makes the written name a prefixed XML name.
        /// </summary>
        [Description("w:val")]
        w_val,
        [Description("Summary")]
        Summary,
        [Description("Caption")]
        Caption,
        [Description("TableLinerizing")]
        TableLinerizing,
        /// <summary>
        /// GroupId is the only alias of GroupID. Group and DataGroupKey are separate values.
        /// </summary>
        [Description("GroupID")]
        GroupID,
        [Description("AttProcessed")]
        AttProcessed,
        [Description("date")]
        Date,
        [Description("standardName")]
        StandardName,
        /// <summary>
        /// attribute denoting whether a paragraph has a hyperlink or not
        /// </summary>
        [Description("hasHyperLink")]
        HasHyperLink,
        /// <summary>
        /// denotes the number of whitespace characters in the beginning
        /// </summary>
        [Description("BeginSapces")]
        BeginSapces,
        /// <summary>
        /// denotes the number of whitespace characters in the end
        /// </summary>
        [Description("EndSpaces")]
        EndSpaces,
        /// <summary>
        /// used while printing content related to memory usage
        /// </summary>
        [Description("ParentPath")]
        ParentPath,
        /// <summary>
        /// used while printing content related to memory usage
        /// </summary>
        [Description("CallSatck")]
        CallStack,
        /// <summary>
        /// rectangle containing all text and its spaces
        /// </summary>
        [Description("FullRectangle")]
        FullRectangle,
        /// <summary>
        /// Form field type
        /// </summary>
        [Description("FormFieldType")]
        FormFieldType,
        /// <summary>
        /// to group checkbox and radio items, in the case there are not forms
        /// </summary>
        [Description("FillerSpan")]
        FillerSpan,
        /// <summary>
        /// check is this form field is inside a table
        /// </summary>
        [Description("WithinTable")]
        WithinTable,
        /// <summary>
        /// under X-PA for Placement of DropDownList Spin Options
        /// in FormField 
        /// </summary>
        [Description("FormFieldSpinLocation")]
        FormFieldSpinLocation,
        /// <summary>
        /// under X-PA for Width of DropDownList Spin in FormField 
        /// </summary>
        [Description("FormFieldSpinWidth")]
        FormFieldSpinWidth,
        /// <summary>
        /// under X-PA for Alignment of CheckBox in FormField 
        /// </summary>
        [Description("FormFieldChkbxAlign")]
        FormFieldChkbxAlign,
        /// <summary>
        /// under X-PA for Form Class Name
        /// in FormField 
        /// </summary>
        [Description("FormClassType")]
        FormClassType,
        [Description("LegacyFormFieldType")]
        LegacyFormFieldType,
        /// <summary>
        /// under X-PA TableType
        /// </summary>
        [Description("TableType")]
        TableType,
        /// <summary>
        /// add back or footer text at the end of page
        /// </summary>
        [Description("AddAtEndOfPage")]
        AddAtEndOfPage,
        /// <summary>
        /// determines the order of each dataElement
        /// </summary>
        [Description("DataElementOrder")]
        DataElementOrder,
        /// <summary>
        /// Parent figure id
        /// </summary>
        [Description("ParentFigureID")]
        ParentFigureID,
        /// <summary>
        /// In case of Annotation Line, this attribute will contains the 
        /// information about the end points of the line. 
        /// </summary>
        [Description("Anchor")]
        Anchor,
        /// <summary>
        /// If set to true, it will not bring the tag/attribute while
        /// extracting xml from the binder.
        /// </summary>
        [Description("Ignore")]
        Ignore,
        /// <summary>
        /// In case of Annotation FreeText & Textbox, space before. 
        /// </summary>
        [Description("SpaceBefore")]
        SpaceBefore,
        /// <summary>
        /// This attribute specifies the width of a bounding box. 
        /// </summary>
        [Description("LineWidth")]
        LineWidth,
        /// <summary>
        /// This attribute specifies the shape attribute while generating xform. 
        /// </summary>
        [Description("ShapeID")]
        ShapeID,
        /// <summary>
        /// This attribute is used to present the for visually impaired.
        /// </summary>
        [Description("IsVitalContent")]
        IsVitalContent,
        /// <summary>
        /// This attribute is used to determine whether action attribute
        /// will be associated with Annotation or Link.
        /// <bool>0</bool> for Link, <bool>1</bool> for Annotations.
        /// </summary>
        [Description("AnnotationFirst")]
        AnnotationFirst,
        /// <summary>
        /// When the accessibility report was generated (verification data root).
        /// </summary>
        [Description("timestamp")]
        TimeStamp,
        // Attributes of the PowerPoint converter (005).
        [Description("ADA_OK_ACCESSIBLE")]
        ADA_OK_ACCESSIBLE = TimeStamp + 1,
        /// <summary>
        /// AT is TimeStamp + 2, one past ADA_OK_ACCESSIBLE, and each member after it up to visible
        /// adds one. Inserting a member inside this run shifts visible, and with it the two
        /// explicit initializers that count from visible.
        /// </summary>
        [Description("AT")]
        AT,
        [Description("Action")]
        Action,
        [Description("ArtifactNode")]
        ArtifactNode,
        [Description("BookmarkName")]
        BookmarkName,
        [Description("BookmarkTitle")]
        BookmarkTitle,
        [Description("DataGroupKey")]
        DataGroupKey,
        [Description("DataMaxX")]
        DataMaxX,
        [Description("DataMaxY")]
        DataMaxY,
        [Description("DataMinX")]
        DataMinX,
        [Description("DataMinY")]
        DataMinY,
        [Description("DataTextX")]
        DataTextX,
        [Description("Destination")]
        Destination,
        [Description("FillColor")]
        FillColor,
        [Description("HyperlinkElement")]
        HyperlinkElement,
        [Description("IsSelected")]
        IsSelected,
        [Description("LinkUUID")]
        LinkUUID,
        [Description("List")]
        List,
        [Description("MC")]
        MC,
        [Description("NrPages")]
        NrPages,
        /// <summary>
        /// Each PAW_NS_ member has its own value and is written under its own identifier.
        /// PAW_NS_ACTUAL_TEXT is therefore not ActualText, and PAW_NS_LANG, PAW_NS_LANGUAGE, Lang,
        /// Language and PDFLanguage are five separate values.
        /// </summary>
        [Description("PAW_NS_ACTUAL_TEXT")]
        PAW_NS_ACTUAL_TEXT,
        [Description("PAW_NS_APPEAR_AS_WORD_ARTIFACT")]
        PAW_NS_APPEAR_AS_WORD_ARTIFACT,
        [Description("PAW_NS_BOOKMARK_FLAG")]
        PAW_NS_BOOKMARK_FLAG,
        [Description("PAW_NS_BOOKMARK_SET")]
        PAW_NS_BOOKMARK_SET,
        [Description("PAW_NS_FIELD_HEIGHT")]
        PAW_NS_FIELD_HEIGHT,
        [Description("PAW_NS_FIELD_HELP_STRING")]
        PAW_NS_FIELD_HELP_STRING,
        [Description("PAW_NS_FIELD_MAXLENGTH")]
        PAW_NS_FIELD_MAXLENGTH,
        [Description("PAW_NS_FIELD_UNITS")]
        PAW_NS_FIELD_UNITS,
        [Description("PAW_NS_FIELD_WIDTH")]
        PAW_NS_FIELD_WIDTH,
        [Description("PAW_NS_FORM_FIELD_ACTION_SCRIPT")]
        PAW_NS_FORM_FIELD_ACTION_SCRIPT,
        [Description("PAW_NS_FORM_FIELD_ACTION_TYPE")]
        PAW_NS_FORM_FIELD_ACTION_TYPE,
        [Description("PAW_NS_FORM_FIELD_SUBMIT_TYPE")]
        PAW_NS_FORM_FIELD_SUBMIT_TYPE,
        [Description("PAW_NS_FORM_FIELD_SUBMIT_URL")]
        PAW_NS_FORM_FIELD_SUBMIT_URL,
        [Description("PAW_NS_IS_FORMULA")]
        PAW_NS_IS_FORMULA,
        [Description("PAW_NS_LANG")]
        PAW_NS_LANG,
        [Description("PAW_NS_LANGUAGE")]
        PAW_NS_LANGUAGE,
        [Description("PAW_NS_ORDER_ENABLED")]
        PAW_NS_ORDER_ENABLED,
        [Description("PAW_NS_PDF_TAG")]
        PAW_NS_PDF_TAG,
        [Description("PAW_NS_SHORT_DESCRIPTION")]
        PAW_NS_SHORT_DESCRIPTION,
        [Description("PAW_NS_TABLE_CELL_CAPTION")]
        PAW_NS_TABLE_CELL_CAPTION,
        [Description("PAW_NS_TABLE_CELL_EXCLUDE")]
        PAW_NS_TABLE_CELL_EXCLUDE,
        [Description("PAW_NS_TABLE_CELL_HEADER")]
        PAW_NS_TABLE_CELL_HEADER,
        [Description("PAW_NS_TABLE_CELL_LINKED_HEADERS")]
        PAW_NS_TABLE_CELL_LINKED_HEADERS,
        [Description("PAW_NS_TABLE_CELL_SCOPE")]
        PAW_NS_TABLE_CELL_SCOPE,
        [Description("PAW_NS_TABLE_HAS_SPEACKTEXT")]
        PAW_NS_TABLE_HAS_SPEACKTEXT,
        [Description("PAW_NS_TABLE_HEADER_COLUMN")]
        PAW_NS_TABLE_HEADER_COLUMN,
        [Description("PAW_NS_TABLE_HEADER_ROW")]
        PAW_NS_TABLE_HEADER_ROW,
        [Description("PAW_NS_TABLE_TYPE")]
        PAW_NS_TABLE_TYPE,
        [Description("PAW_NS_TEXT_INLINE")]
        PAW_NS_TEXT_INLINE,
        [Description("PAW_NS_VALIDATED")]
        PAW_NS_VALIDATED,
        [Description("PDFLanguage")]
        PDFLanguage,
        [Description("PPAction")]
        PPAction,
        [Description("Parent")]
        Parent,
        [Description("ParentText")]
        ParentText,
        [Description("StrokeColor")]
        StrokeColor,
        [Description("TableOrListParentId")]
        TableOrListParentId,
        [Description("TargetURL")]
        TargetURL,
        [Description("TextOnly")]
        TextOnly,
        [Description("URI")]
        URI,
        [Description("Unordenable")]
        Unordenable,
        [Description("displayText")]
        displayText,
        [Description("eIsToc")]
        eIsToc,
        [Description("ePAWTableLinearizeHeaders")]
        ePAWTableLinearizeHeaders,
        [Description("eStatus")]
        eStatus,
        [Description("eTableSummary")]
        eTableSummary,
        [Description("editable")]
        editable,
        [Description("enabled")]
        enabled,
        /// <summary>
        /// From etArtifactID to etTableLayer, the identifier carries an et prefix that the written
        /// name drops: etArtifactID is written ArtifactID and etTableLayer is written TableLayer.
        /// </summary>
        [Description("ArtifactID")]
        etArtifactID,
        [Description("Generated")]
        etGenerated,
        [Description("HorzMerge")]
        etHorzMerge,
        [Description("TableCross")]
        etTableCross,
        [Description("TableLayer")]
        etTableLayer,
        [Description("leadingSpaces")]
        leadingSpaces,
        [Description("ppmattexttag")]
        ppmattexttag,
        [Description("pptabletitle")]
        pptabletitle,
        [Description("progressmatrix")]
        progressmatrix,
        [Description("spatbeg")]
        spatbeg,
        [Description("spatend")]
        spatend,
        [Description("tableId")]
        tableId,
        [Description("temp")]
        temp,
        [Description("trailingSpaces")]
        trailingSpaces,
        /// <summary>
        /// visible is the last fresh value of the PowerPoint list. Alt is set to visible + 2 and
        /// AddAdEndOfPage to visible + 3, so both explicit starting points depend on how many
        /// members lie between TimeStamp and here.
        /// </summary>
        [Description("visible")]
        visible,
        // The same attributes under the other names the PowerPoint converter writes them by.
        [Description("layer")]
        ActualTextIsProper = Layer,
        [Description("dataType")]
        ActualTextType = DataType,
        [Description("Rotation")]
        Angle = Rotation,
        [Description("dataType")]
        Any = DataType,
        [Description("xPath")]
        BBox = xPath,
        [Description("xPath")]
        BBx = xPath,
        [Description("yPath")]
        BBy = yPath,
        [Description("layer")]
        Block = Layer,
        [Description("end")]
        CEndIndex = End,
        [Description("start")]
        CStartIndex = Start,
        [Description("RotationCenterX")]
        CenterX = RotationCenterX,
        [Description("RotationCenterY")]
        CenterY = RotationCenterY,
        [Description("xPath")]
        CoordsXPath = xPath,
        [Description("yPath")]
        CoordsYPath = yPath,
        /// <summary>
        /// Cursor equals End (11), while cursor further down equals Start (10). The two spellings
        /// differ only in case but stand for different attributes, so a case-insensitive Enum.Parse
        /// of either spelling cannot be relied on to return the intended one.
        /// </summary>
        [Description("end")]
        Cursor = End,
        [Description("end")]
        CursorEnd = End,
        [Description("start")]
        CursorStart = Start,
        [Description("ActionScript")]
        DataActionScript = ActionScript,
        [Description("ActionType")]
        DataActionType = ActionType,
        [Description("BgColor")]
        DataBackgroundColor = BgColor,
        [Description("defaultValue")]
        DataDefValue = DefaultValue,
        [Description("FontBold")]
        DataFontBold = FontBold,
        [Description("FontItalic")]
        DataFontItalic = FontItalic,
        [Description("FontName")]
        DataFontName = FontName,
        [Description("FontSize")]
        DataFontSize = FontSize,
        [Description("ToolTip")]
        DataHelp = ToolTip,
        [Description("MaxLen")]
        DataMaxlen = MaxLen,
        [Description("FieldName")]
        DataName = FieldName,
        [Description("SubmitType")]
        DataSubmitType = SubmitType,
        [Description("SubmitURL")]
        DataSubmitURL = SubmitURL,
        [Description("FontColor")]
        DataTextColor = FontColor,
        [Description("value")]
        DataValue = Value,
        [Description("layer")]
        ElemStart = Layer,
        /// <summary>
        /// ElementType equals ID, value 0, whereas ELEMENT_TYPE in the Word list equals DataType,
        /// value 40. The two write ID and dataType respectively.
        /// </summary>
        [Description("ID")]
        ElementType = ID,
        [Description("GroupID")]
        GroupId = GroupID,
        [Description("isChart")]
        IsChart = isChart,
        [Description("layer")]
        IsTableOrList = Layer,
        [Description("dataType")]
        IsTableOrListType = DataType,
        [Description("layer")]
        Level = Layer,
        [Description("dataType")]
        LevelName = DataType,
        /// <summary>
        /// MarkefType, PlacementType, ReadOrder, TextAlignOrientation, etBlockInline and texttype
        /// all equal Placement and write the Placement attribute.
        /// </summary>
        [Description("Placement")]
        MarkefType = Placement,
        [Description("type")]
        OID = Type,
        [Description("bottom")]
        ObjectBottom = Bottom,
        [Description("type")]
        ObjectID = Type,
        [Description("left")]
        ObjectLeft = Left,
        [Description("right")]
        ObjectRight = Right,
        [Description("top")]
        ObjectTop = Top,
        [Description("start")]
        OldCursor = Start,
        [Description("pageNo")]
        Page = PAGE_NUMBER,
        [Description("Placement")]
        PlacementType = Placement,
        /// <summary>
        /// RCoordinate, Rotation_cx and CenterX equal RotationCenterX, and SCoordinate, Rotation_cy
        /// and CenterY equal RotationCenterY. Angle and ShapeRotation equal Rotation.
        /// </summary>
        [Description("RotationCenterX")]
        RCoordinate = RotationCenterX,
        [Description("Placement")]
        ReadOrder = Placement,
        [Description("RotationCenterX")]
        Rotation_cx = RotationCenterX,
        [Description("RotationCenterY")]
        Rotation_cy = RotationCenterY,
        [Description("RotationCenterY")]
        SCoordinate = RotationCenterY,
        [Description("Rotation")]
        ShapeRotation = Rotation,
        [Description("Placement")]
        TextAlignOrientation = Placement,
        [Description("xPath")]
        XPath = xPath,
        [Description("yPath")]
        YBox = yPath,
        [Description("yPath")]
        YPath = yPath,
        /// <summary>
        /// alt equals XPalinAltText and writes that name. Alt with a capital A is a fresh member,
        /// set to visible + 2 and written Alt.
        /// </summary>
        [Description("XPalinAltText")]
        alt = XPalinAltText,
        [Description("XPalinAltText")]
        AltDescription = XPalinAltText,
        [Description("XPalinAltText")]
        AltText = XPalinAltText,
        /// <summary>
        /// altText equals XPalinAltText, but alttext in the Word checkpoint list equals
        /// PlainAltText. These two spellings differ only in case yet stand for different values and
        /// attributes.
        /// </summary>
        [Description("XPalinAltText")]
        altText = XPalinAltText,
        [Description("CellID")]
        cellId = CellID,
        [Description("Col")]
        col = Col,
        [Description("ColSpan")]
        colspan = ColSpan,
        [Description("start")]
        cursor = Start,
        [Description("Placement")]
        etBlockInline = Placement,
        [Description("xPath")]
        etBoundary = xPath,
        [Description("bottom")]
        etBoundaryB = Bottom,
        [Description("left")]
        etBoundaryL = Left,
        [Description("right")]
        etBoundaryR = Right,
        [Description("top")]
        etBoundaryT = Top,
        [Description("dataType")]
        etDataType = DataType,
        [Description("end")]
        etEnd = End,
        [Description("GridBefore")]
        etGridBefore = GridBefore,
        [Description("ID")]
        etID = ID,
        [Description("layer")]
        etLayer = Layer,
        [Description("pageNo")]
        etPageNumber = PAGE_NUMBER,
        [Description("yPath")]
        etRotatedBoundary = yPath,
        [Description("start")]
        etStart = Start,
        [Description("type")]
        etType = Type,
        [Description("Exclude")]
        exclude = Exclude,
        /// <summary>
        /// hyeb, hyen, hysb and hyst equal Bottom, Right, Top and Left respectively, an order that
        /// differs from the Left, Top, Right, Bottom order of the four members.
        /// </summary>
        [Description("bottom")]
        hyeb = Bottom,
        [Description("right")]
        hyen = Right,
        [Description("top")]
        hysb = Top,
        [Description("left")]
        hyst = Left,
        [Description("LinkedHeaders")]
        linkedHeaders = LinkedHeaders,
        [Description("type")]
        oid = Type,
        [Description("pageNo")]
        page = PAGE_NUMBER,
        [Description("Row")]
        row = Row,
        [Description("RowSpan")]
        rowspan = RowSpan,
        [Description("Scope")]
        scope = Scope,
        [Description("SpeakText")]
        speaktext = SpeakText,
        [Description("Placement")]
        texttype = Placement,
        /// <summary>
        /// uid equals ID. Together with ElementType, etID, TAG_ID, UniqueID, UniqueId, Id and id,
        /// it is value 0, the enum's default.
        /// </summary>
        [Description("ID")]
        uid = ID,
        [Description("end")]
        xmlcursor = End,
        [Description("xbottom")]
        ybottom = xbottom,
        /// <summary>
        /// ytop ends the PowerPoint alias list and leaves the implicit counter at 48. A member
        /// added right after it without an initializer would be 49, already the value of xbottom,
        /// so the Word list below starts from an explicit visible + 3.
        /// </summary>
        [Description("xtop")]
        ytop = xtop,

        // Names the Word converter (004) uses: new attributes, then other spellings of existing ones
        // (same value and attribute name).
        [Description("AddAdEndOfPage")]
        AddAdEndOfPage = visible + 3,
        /// <summary>
        /// AfterPrintOrder is visible + 4, one past AddAdEndOfPage. The Word list then climbs by
        /// one per member up to table_Merge_Activity.
        /// </summary>
        [Description("AfterPrintOrder")]
        AfterPrintOrder,
        [Description("Alignment")]
        Alignment,
        [Description("AltTxt")]
        AltTxt,
        [Description("AnchrdImg")]
        AnchrdImg,
        [Description("BUTTON_ACTION_METHOD")]
        BUTTON_ACTION_METHOD,
        [Description("BUTTON_ACTION_TYPE")]
        BUTTON_ACTION_TYPE,
        [Description("BUTTON_ACTION_URL")]
        BUTTON_ACTION_URL,
        [Description("BUTTON_CUSTOM_SCRIPT_TYPE")]
        BUTTON_CUSTOM_SCRIPT_TYPE,
        [Description("BackgroundColor")]
        BackgroundColor,
        [Description("Bottom_i")]
        Bottom_i,
        [Description("CHECKBOX_FORM_LABEL_LEFT")]
        CHECKBOX_FORM_LABEL_LEFT,
        [Description("CHECKBOX_FORM_LAYOUT_BOTTOM")]
        CHECKBOX_FORM_LAYOUT_BOTTOM,
        [Description("CHECKBOX_FORM_LAYOUT_LEFT")]
        CHECKBOX_FORM_LAYOUT_LEFT,
        [Description("CHECKBOX_FORM_LAYOUT_RIGHT")]
        CHECKBOX_FORM_LAYOUT_RIGHT,
        [Description("CHECKBOX_FORM_LAYOUT_TOP")]
        CHECKBOX_FORM_LAYOUT_TOP,
        [Description("CaptionCell")]
        CaptionCell,
        [Description("CellHeaderScope")]
        CellHeaderScope,
        /// <summary>
        /// ColumnIndex and RowIndex are separate from Col and Row, which tableCellCol and
        /// tableCellRow equal.
        /// </summary>
        [Description("ColumnIndex")]
        ColumnIndex,
        [Description("ColumnSpan")]
        ColumnSpan,
        [Description("ConfidenceLevel")]
        ConfidenceLevel,
        [Description("Container")]
        Container,
        [Description("Content")]
        Content,
        [Description("CreatorValue")]
        CreatorValue,
        [Description("Display")]
        Display,
        [Description("ExcludeFromReading")]
        ExcludeFromReading,
        [Description("FORM_ELEMENT_ALIGNMENT")]
        FORM_ELEMENT_ALIGNMENT,
        [Description("FORM_ELEMENT_BOTTOM")]
        FORM_ELEMENT_BOTTOM,
        [Description("FORM_ELEMENT_DEFAULT_ELEMENT_NAME_VALUE")]
        FORM_ELEMENT_DEFAULT_ELEMENT_NAME_VALUE,
        [Description("FORM_ELEMENT_FONT_BOLD")]
        FORM_ELEMENT_FONT_BOLD,
        [Description("FORM_ELEMENT_FONT_ITALIC")]
        FORM_ELEMENT_FONT_ITALIC,
        [Description("FORM_ELEMENT_FONT_NAME")]
        FORM_ELEMENT_FONT_NAME,
        [Description("FORM_ELEMENT_FONT_SIZE")]
        FORM_ELEMENT_FONT_SIZE,
        [Description("FORM_ELEMENT_GEOMETRY_LEFT")]
        FORM_ELEMENT_GEOMETRY_LEFT,
        [Description("FORM_ELEMENT_GEOMETRY_TOP")]
        FORM_ELEMENT_GEOMETRY_TOP,
        [Description("FORM_ELEMENT_GEOMETRY_UNIT")]
        FORM_ELEMENT_GEOMETRY_UNIT,
        [Description("FORM_ELEMENT_GROUP_NAME")]
        FORM_ELEMENT_GROUP_NAME,
        [Description("FORM_ELEMENT_HIGHLIGHT_COLOR")]
        FORM_ELEMENT_HIGHLIGHT_COLOR,
        [Description("FORM_ELEMENT_LEFT")]
        FORM_ELEMENT_LEFT,
        [Description("FORM_ELEMENT_NAME")]
        FORM_ELEMENT_NAME,
        [Description("FORM_ELEMENT_NAME_VALUE")]
        FORM_ELEMENT_NAME_VALUE,
        [Description("FORM_ELEMENT_OBJECT_SUB_TYPE")]
        FORM_ELEMENT_OBJECT_SUB_TYPE,
        [Description("FORM_ELEMENT_RIGHT")]
        FORM_ELEMENT_RIGHT,
        [Description("FORM_ELEMENT_SUB_TYPE")]
        FORM_ELEMENT_SUB_TYPE,
        [Description("FORM_ELEMENT_TEXT_COLOR")]
        FORM_ELEMENT_TEXT_COLOR,
        [Description("FORM_ELEMENT_TOP")]
        FORM_ELEMENT_TOP,
        [Description("FORM_ELEMENT_TYPE")]
        FORM_ELEMENT_TYPE,
        [Description("FORM_ELEMENT_WIDTH")]
        FORM_ELEMENT_WIDTH,
        [Description("FigurePrintOrder")]
        FigurePrintOrder,
        [Description("FigureTitleText")]
        FigureTitleText,
        [Description("Floating")]
        Floating,
        [Description("Fullpage")]
        Fullpage,
        [Description("GenerateSpeakText")]
        GenerateSpeakText,
        [Description("GenerateVerificationData")]
        GenerateVerificationData,
        [Description("HeadColumns")]
        HeadColumns,
        [Description("HeaderCell")]
        HeaderCell,
        [Description("HeaderIDs")]
        HeaderIDs,
        [Description("HeadingRows")]
        HeadingRows,
        [Description("Hidden")]
        Hidden,
        [Description("IsAnchored")]
        IsAnchored,
        [Description("IsDebug")]
        IsDebug,
        [Description("KeywordsValue")]
        KeywordsValue,
        [Description("LabelTooltip")]
        LabelTooltip,
        [Description("LayerID")]
        LayerID,
        [Description("Left_i")]
        Left_i,
        /// <summary>
        /// Length is a fresh member written Length. length further down equals it, and TextLength
        /// is a different value.
        /// </summary>
        [Description("Length")]
        Length,
        [Description("LineIndex")]
        LineIndex,
        [Description("ListText")]
        ListText,
        [Description("PageArtifact")]
        PageArtifact,
        [Description("PageCount")]
        PageCount,
        [Description("PageLabel")]
        PageLabel,
        [Description("PaginationPattern")]
        PaginationPattern,
        [Description("PaginationPatternRegEx")]
        PaginationPatternRegEx,
        [Description("PaginationRegExPath")]
        PaginationRegExPath,
        [Description("PaginationRegExSubPath")]
        PaginationRegExSubPath,
        [Description("PaginationRegExSubPathFlipped")]
        PaginationRegExSubPathFlipped,
        [Description("PaginationSubType")]
        PaginationSubType,
        [Description("PrincipalMask")]
        PrincipalMask,
        [Description("RectIndex")]
        RectIndex,
        [Description("Repeated")]
        Repeated,
        [Description("Right_i")]
        Right_i,
        [Description("RowIndex")]
        RowIndex,
        [Description("SF")]
        SF,
        [Description("SpecialTable_i")]
        SpecialTable_i,
        [Description("SubType")]
        SubType,
        [Description("SubjectValue")]
        SubjectValue,
        [Description("Subscript")]
        Subscript,
        [Description("TAG_INSERTED")]
        TAG_INSERTED,
        [Description("TAG_IS_INSIDE_LINK")]
        TAG_IS_INSIDE_LINK,
        [Description("TAG_IS_LINK_SPAN")]
        TAG_IS_LINK_SPAN,
        [Description("TAG_IS_TEXT_BOX")]
        TAG_IS_TEXT_BOX,
        [Description("TAG_ORIGINAL_LAYER")]
        TAG_ORIGINAL_LAYER,
        [Description("TAG_SOFT_PAGE_BREAK")]
        TAG_SOFT_PAGE_BREAK,
        [Description("TextSelectionIgnore")]
        TextSelectionIgnore,
        [Description("TitleValue")]
        TitleValue,
        [Description("Top_i")]
        Top_i,
        [Description("TreatedAsVR")]
        TreatedAsVR,
        [Description("UALPageNumber")]
        UALPageNumber,
        [Description("ZoneType")]
        ZoneType,
        [Description("bcolor")]
        bcolor,
        [Description("changeType")]
        changeType,
        [Description("changeUID")]
        changeUID,
        [Description("containsTable")]
        containsTable,
        [Description("cycleInfo")]
        cycleInfo,
        [Description("displayTagType")]
        displayTagType,
        [Description("enGUID")]
        enGUID,
        [Description("endsWithNL")]
        endsWithNL,
        [Description("fcolor")]
        fcolor,
        [Description("fieldAdded")]
        fieldAdded,
        [Description("href")]
        href,
        [Description("imageData")]
        imageData,
        [Description("imagecolor")]
        imagecolor,
        [Description("isInlineShape")]
        isInlineShape,
        [Description("layernumber")]
        layernumber,
        /// <summary>
        /// level is its own value, written level. Level with a capital L equals Layer and writes
        /// layer.
        /// </summary>
        [Description("level")]
        level,
        [Description("linkAltText")]
        linkAltText,
        [Description("modBottom")]
        modBottom,
        [Description("pg")]
        pg,
        [Description("pleading")]
        pleading,
        [Description("ppenwidht")]
        ppenwidht,
        [Description("storyhash")]
        storyhash,
        [Description("strt")]
        strt,
        [Description("structType")]
        structType,
        [Description("structuretype")]
        structuretype,
        [Description("TableOrderID")]
        TableOrderID,
        [Description("Tableflag")]
        Tableflag,
        [Description("TableCorrectRowCount")]
        TableCorrectRowCount,
        [Description("TableCorrectCellCount")]
        TableCorrectCellCount,
        [Description("per_tb_is_verified")]
        per_tb_is_verified,
        [Description("per_IsIFN")]
        per_IsIFN,
        /// <summary>
        /// table_Merge_Activity is the last fresh member of the Word list, and MATHDETECT is set to
        /// the next number. Inserting a member inside the Word list shifts this value and, through
        /// it, MATHDETECT and the members after it. A fresh member added directly after this line
        /// without an initializer would equal MATHDETECT.
        /// </summary>
        [Description("table_Merge_Activity")]
        table_Merge_Activity,
        /// <summary>
        /// ACTUALTEXT begins the Word aliases, which add no values. PAW_NS_ACTUAL_TEXT is a fresh
        /// member and not one of them.
        /// </summary>
        [Description("ActualText")]
        ACTUALTEXT = ActualText,
        /// <summary>
        /// ALTTEXT is set to another alias, altText, and so equals XPalinAltText. One alias may
        /// name another as long as the chain ends at a member that has a value.
        /// </summary>
        [Description("XPalinAltText")]
        ALTTEXT = altText,
        [Description("dataType")]
        ELEMENT_TYPE = DataType,
        [Description("end")]
        END_INDEX = End,
        [Description("printOrder")]
        PRINT_ORDER = PrintOrder,
        [Description("start")]
        START_INDEX = Start,
        [Description("type")]
        STORY_TYPE = Type,
        [Description("ShapeID")]
        ShapeId = ShapeID,
        [Description("XPalinAltText")]
        TAG_ALTERNATE_TEXT = altText,
        [Description("bottom")]
        TAG_BOTTOM = Bottom,
        [Description("Caption")]
        TAG_CAPTION = Caption,
        /// <summary>
        /// TAG_CLASS_TYPE equals Display and writes Display, not FormClassType.
        /// </summary>
        [Description("Display")]
        TAG_CLASS_TYPE = Display,
        [Description("end")]
        TAG_END = End,
        [Description("formula")]
        TAG_FORMULA = Formula,
        [Description("ID")]
        TAG_ID = ID,
        [Description("inline")]
        TAG_IS_INLINE = Inline,
        [Description("left")]
        TAG_LEFT = Left,
        [Description("pageNo")]
        TAG_PAGE_NUMBER = PAGE_NUMBER,
        [Description("ParentID")]
        TAG_PARENT_ID = ParentID,
        [Description("printOrder")]
        TAG_PRINT_ORDER = PrintOrder,
        [Description("right")]
        TAG_RIGHT = Right,
        [Description("start")]
        TAG_START = Start,
        [Description("dataType")]
        TAG_STORY_TYPE = DataType,
        [Description("top")]
        TAG_TOP = Top,
        [Description("xPath")]
        TAG_X_PATH = xPath,
        [Description("yPath")]
        TAG_Y_PATH = yPath,
        [Description("text")]
        TEXT_DATA = Text,
        /// <summary>
        /// UniqueID and UniqueId are two spellings of ID, value 0.
        /// </summary>
        [Description("ID")]
        UniqueID = ID,
        [Description("ID")]
        UniqueId = ID,
        [Description("layer")]
        Z_INDEX = Layer,
        [Description("ActualText")]
        actualText = ActualText,
        [Description("artifact")]
        artifact = Artifact,
        [Description("DataElementOrder")]
        dataElementOrder = DataElementOrder,
        [Description("GridBefore")]
        gridBefore = GridBefore,
        [Description("indent")]
        indent = Indent,
        [Description("language")]
        language = Language,
        [Description("Length")]
        length = Length,
        [Description("listNumbering")]
        listNumbering = ListNumbering,
        [Description("PageHeight")]
        pageHeight = PageHeight,
        [Description("PageWidth")]
        pageWidth = PageWidth,
        [Description("ParentID")]
        parentId = ParentID,
        [Description("pdftag")]
        pdfTag = PDFTag,
        /// <summary>
        /// pdfTag and pdftag both equal PDFTag. Unlike altText and alttext, these two case variants
        /// agree.
        /// </summary>
        [Description("pdftag")]
        pdftag = PDFTag,
        [Description("printOrder")]
        printOrder = PrintOrder,
        [Description("printOrder")]
        printorder = PrintOrder,
        [Description("ShapeID")]
        shapeId = ShapeID,
        [Description("SpaceBefore")]
        spaceBefore = SpaceBefore,
        [Description("SubType")]
        subType = SubType,
        [Description("text")]
        text = Text,
        [Description("TextAlignment")]
        textAlignment = TextAlignment,

        /// <summary>
        /// ShowStart, StartPosition, tStart and enStart equal Start, and ShowEnd, EndPosition, tEnd
        /// and enEnd equal End.
        /// </summary>
        [Description("start")]
        ShowStart = Start,
        [Description("end")]
        ShowEnd = End,
        [Description("start")]
        StartPosition = Start,
        [Description("end")]
        EndPosition = End,
        /// <summary>
        /// HashIdentifier, hashID and TAG_STORY_HASH_IDENTIFIER equal Type and write type.
        /// storyhash is a separate fresh member.
        /// </summary>
        [Description("type")]
        HashIdentifier = Type,
        [Description("pageNo")]
        pageIndex = PAGE_NUMBER,
        [Description("pageNo")]
        PageNumber = PAGE_NUMBER,
        [Description("type")]
        TAG_STORY_HASH_IDENTIFIER = Type,
        [Description("pdftag")]
        TAG_SUBSTITUTED_VALUE = PDFTag,
        [Description("text")]
        TAG_CONTENT = Text,
        [Description("start")]
        tStart = Start,
        [Description("end")]
        tEnd = End,
        [Description("type")]
        hashID = Type,
        /// <summary>
        /// ElementOrder and TAG_MAP_RELATIVE_ORDER equal DataElementOrder and write
        /// DataElementOrder.
        /// </summary>
        [Description("DataElementOrder")]
        ElementOrder = DataElementOrder,
        [Description("DataElementOrder")]
        TAG_MAP_RELATIVE_ORDER = DataElementOrder,
        [Description("left")]
        HTop = Left,
        [Description("top")]
        VTop = Top,
        [Description("right")]
        HBottom = Right,
        [Description("bottom")]
        VBottom = Bottom,
        [Description("left")]
        x1 = Left,
        [Description("top")]
        y1 = Top,
        [Description("right")]
        x2 = Right,
        [Description("bottom")]
        y2 = Bottom,
        [Description("name")]
        enStartPosition = Name,
        [Description("start")]
        enStart = Start,
        [Description("end")]
        enEnd = End,
        [Description("text")]
        enText = Text,
        [Description("pageNo")]
        enPageNum = PAGE_NUMBER,
        [Description("left")]
        enX1 = Left,
        [Description("top")]
        enY1 = Top,
        [Description("right")]
        enX2 = Right,
        [Description("bottom")]
        enY2 = Bottom,
        // The Tables checkpoint records a table's kind, header rows and columns and reading direction
        // under these names; the tagger (TGTable) reads them as TableType, HeadingRows, HeadColumns and
        // GenerateVerificationData.
        [Description("TableType")]
        ntype = TableType,
        [Description("HeadingRows")]
        nHdrRows = HeadingRows,
        [Description("HeadColumns")]
        nHdrCols = HeadColumns,
        [Description("GenerateVerificationData")]
        linearizeAll = GenerateVerificationData,
        // Page metadata: TGPage writes the page's size and background colour, TGSorter reads them back.
        [Description("PageWidth")]
        PageWidthPoints = PageWidth,
        [Description("PageHeight")]
        PageHeightPoints = PageHeight,
        [Description("BackgroundColor")]
        pageColor = BackgroundColor,
        // Used by the Word and the PowerPoint converters.
        [Description("Alt")]
        Alt = visible + 2,
        /// <summary>
        /// Id and id equal ID. ParentId, bottom, dataType, end, layer, left, right, start, top and
        /// type equal ParentID, Bottom, DataType, End, Layer, Left, Right, Start, Top and Type, and
        /// PageNo and pageNo equal PAGE_NUMBER.
        /// </summary>
        [Description("ID")]
        Id = ID,
        [Description("pageNo")]
        PageNo = PAGE_NUMBER,
        [Description("ParentID")]
        ParentId = ParentID,
        [Description("bottom")]
        bottom = Bottom,
        [Description("dataType")]
        dataType = DataType,
        [Description("end")]
        end = End,
        [Description("ID")]
        id = ID,
        [Description("layer")]
        layer = Layer,
        [Description("left")]
        left = Left,
        [Description("pageNo")]
        pageNo = PAGE_NUMBER,
        [Description("right")]
        right = Right,
        [Description("start")]
        start = Start,
        [Description("top")]
        top = Top,
        [Description("type")]
        type = Type,
        // Names the Word checkpoints (004 Verifiers) use: new attributes, then other spellings of existing ones.
        [Description("MATHDETECT")]
        MATHDETECT = table_Merge_Activity + 1,
        /// <summary>
        /// requiresFixing is MATHDETECT + 1, and the fresh members up to stitle follow one by one.
        /// </summary>
        [Description("requiresFixing")]
        requiresFixing,
        [Description("PossLinkText")]
        PossLinkText,
        [Description("SubList")]
        SubList,
        [Description("DELETED")]
        DELETED,
        [Description("hasHdrPageTag")]
        hasHdrPageTag,
        [Description("sKey")]
        sKey,
        /// <summary>
        /// stitle holds the highest value in the enum. A new fresh member belongs after it or needs
        /// an explicit initializer past it, because an implicit value after any alias here lands on
        /// a number already in use.
        /// </summary>
        [Description("stitle")]
        stitle,
        /// <summary>
        /// enHeight, FieldHeight, Metatag_FORM_HEIGHT and HEIGHT equal Height, and the Width, Unit
        /// and MaxLen groups below follow the same four-name pattern. PAW_NS_FIELD_HEIGHT stays a
        /// separate value.
        /// </summary>
        [Description("Height")]
        enHeight = Height,
        [Description("Height")]
        FieldHeight = Height,
        [Description("Height")]
        Metatag_FORM_HEIGHT = Height,
        [Description("Height")]
        HEIGHT = Height,
        [Description("Width")]
        enWidth = Width,
        [Description("Width")]
        FieldWidth = Width,
        [Description("Width")]
        Metatag_FORM_WIDTH = Width,
        [Description("Width")]
        WIDTH = Width,
        [Description("Unit")]
        enUnit = Unit,
        [Description("Unit")]
        FieldMeasurementUnit = Unit,
        [Description("Unit")]
        Metatag_FORM_SIZE_UNIT = Unit,
        [Description("Unit")]
        UNIT = Unit,
        [Description("MaxLen")]
        enMaxLength = MaxLen,
        [Description("MaxLen")]
        FieldMaxLength = MaxLen,
        [Description("MaxLen")]
        Metatag_FORM_MAX_LENGTH = MaxLen,
        [Description("MaxLen")]
        MAX = MaxLen,
        [Description("HelpText")]
        enHelpText = HelpText,
        [Description("HelpText")]
        FieldHelpText = HelpText,
        /// <summary>
        /// enJScript, FieldAction, Metatag_TOGGLE_ACTION and BUTTONACTION equal BUTTON_ACTION_TYPE,
        /// not ActionType or ActionScript. enScriptText and FieldButtonJScript equal
        /// BUTTON_CUSTOM_SCRIPT_TYPE.
        /// </summary>
        [Description("BUTTON_ACTION_TYPE")]
        enJScript = BUTTON_ACTION_TYPE,
        [Description("BUTTON_ACTION_TYPE")]
        FieldAction = BUTTON_ACTION_TYPE,
        [Description("BUTTON_ACTION_TYPE")]
        Metatag_TOGGLE_ACTION = BUTTON_ACTION_TYPE,
        [Description("BUTTON_ACTION_TYPE")]
        BUTTONACTION = BUTTON_ACTION_TYPE,
        [Description("BUTTON_CUSTOM_SCRIPT_TYPE")]
        enScriptText = BUTTON_CUSTOM_SCRIPT_TYPE,
        [Description("BUTTON_CUSTOM_SCRIPT_TYPE")]
        FieldButtonJScript = BUTTON_CUSTOM_SCRIPT_TYPE,
        [Description("BUTTON_ACTION_METHOD")]
        enSubmitType = BUTTON_ACTION_METHOD,
        [Description("BUTTON_ACTION_METHOD")]
        FieldSubmitType = BUTTON_ACTION_METHOD,
        [Description("BUTTON_ACTION_METHOD")]
        Metatag_SUBMIT_TYPE = BUTTON_ACTION_METHOD,
        [Description("BUTTON_ACTION_METHOD")]
        SUBMITTYPE = BUTTON_ACTION_METHOD,
        /// <summary>
        /// These submit URL names equal BUTTON_ACTION_URL, while DataSubmitURL in the PowerPoint
        /// list equals SubmitURL, so the two lists' submit URL names write different attributes.
        /// </summary>
        [Description("BUTTON_ACTION_URL")]
        enSubmitURL = BUTTON_ACTION_URL,
        [Description("BUTTON_ACTION_URL")]
        FieldSubmitURL = BUTTON_ACTION_URL,
        [Description("BUTTON_ACTION_URL")]
        Metatag_SUBMIT_URL = BUTTON_ACTION_URL,
        [Description("BUTTON_ACTION_URL")]
        SUBMITURL = BUTTON_ACTION_URL,
        [Description("artifact")]
        eArtifact = Artifact,
        [Description("artifact")]
        ARTIFACT = Artifact,
        [Description("artifact")]
        MetaArtifact = Artifact,
        [Description("formula")]
        eFormula = Formula,
        [Description("formula")]
        FORMULA = Formula,
        [Description("formula")]
        MetaFormula = Formula,
        [Description("inline")]
        eInline = Inline,
        [Description("inline")]
        INLINE = Inline,
        [Description("inline")]
        MetaInListing = Inline,
        [Description("validate")]
        eAlt_Validated = Validated,
        [Description("validate")]
        SAVED = Validated,
        [Description("validate")]
        ValidatedByUser = Validated,
        [Description("validate")]
        approved = Validated,
        /// <summary>
        /// eAlternativeText, DESCRIPTION, MetaAltText and alttext write plainAltText. AlternateText
        /// and ALT_BAK below write pdfAltText, and alt, AltText and their kin write XPalinAltText,
        /// so three distinct values are in play.
        /// </summary>
        [Description("plainAltText")]
        eAlternativeText = PlainAltText,
        [Description("plainAltText")]
        DESCRIPTION = PlainAltText,
        [Description("plainAltText")]
        MetaAltText = PlainAltText,
        [Description("plainAltText")]
        alttext = PlainAltText,
        [Description("pdfAltText")]
        AlternateText = PDFAltText,
        [Description("pdfAltText")]
        ALT_BAK = PDFAltText,
        /// <summary>
        /// MetaCaption and TAG_CAPTION equal Caption. CaptionCell and PAW_NS_TABLE_CELL_CAPTION are
        /// separate values.
        /// </summary>
        [Description("Caption")]
        MetaCaption = Caption,
        [Description("start")]
        START = Start,
        [Description("end")]
        END = End,
        [Description("type")]
        TYPE = Type,
        [Description("Summary")]
        summary = Summary,
        [Description("Header")]
        header = Header,
        /// <summary>
        /// tableLinkedHeaders equals HeaderIDs, not LinkedHeaders, so it writes HeaderIDs.
        /// linkedHeaders, without the table prefix, equals LinkedHeaders.
        /// </summary>
        [Description("HeaderIDs")]
        tableLinkedHeaders = HeaderIDs,
        [Description("IsVitalContent")]
        VitalContent = IsVitalContent,
        // The list tree the Lists checkpoint reads from MSWordUtility.AddList's markup.
        [Description("start")]
        SeDNST = Start,
        /// <summary>
        /// SeDNST and SeDNED equal Start and End, and ST equals Type, so the list tree is read
        /// through the same start, end and type attributes as the other names for those values.
        /// </summary>
        [Description("end")]
        SeDNED = End,
        [Description("type")]
        ST = Type,
        // The complex-table editor's cell records, read by the table tagger (TGTable): tableCaption "yes"
        // marks a header cell and tableCell "yes" a caption (as the editor reads them back).
        [Description("Range")]
        tableCellRange = Range,
        /// <summary>
        /// tableCellRange, tableCellRow and tableCellCol equal Range, Row and Col. tableFooter
        /// equals ExcludeFromReading, not Exclude or exclude.
        /// </summary>
        [Description("Row")]
        tableCellRow = Row,
        [Description("Col")]
        tableCellCol = Col,
        [Description("HeaderCell")]
        tableCaption = HeaderCell,
        [Description("CaptionCell")]
        tableCell = CaptionCell,
        [Description("ExcludeFromReading")]
        tableFooter = ExcludeFromReading,
        /// <summary>
        /// As an alias, this last member leaves the implicit counter at CellHeaderScope + 1, which
        /// is already ColumnIndex, so any member appended after it needs an explicit value past
        /// stitle.
        /// </summary>
        [Description("CellHeaderScope")]
        tableHeaderDirection = CellHeaderScope
    }
}
