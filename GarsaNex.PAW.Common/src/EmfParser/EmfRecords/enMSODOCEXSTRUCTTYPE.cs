/*
 * Numbers document structure element types, such as paragraphs, tables, links, sheets and slides,
 * with -1 standing for no type.
 */
namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    public enum enMSODOCEXSTRUCTTYPE
    {
        /// <summary>
        /// -1 lies below every real type, so checking value &gt;= 0 separates Nil from the rest.
        /// </summary>
        msodocexStructTypeNil           = -1,
        /// <summary>
        /// Para is 0, the enum default, so an unset field reads as a paragraph and not as Nil.
        /// </summary>
        msodocexStructTypePara          =  0,
        msodocexStructTypeFigure        =  1,
        msodocexStructTypeArticle       =  2,
        msodocexStructTypeHeading       =  3,
        msodocexStructTypeTable         =  4,
        msodocexStructTypeTR            =  5,
        msodocexStructTypeTD            =  6,
        msodocexStructTypeTH            =  7,
        msodocexStructTypeList          =  8,
        msodocexStructTypeListItem      =  9,
        msodocexStructTypeListBody      = 10,
        msodocexStructTypeDocument      = 11,
        msodocexStructTypePage          = 12,
        msodocexStructTypeTOC           = 13,
        msodocexStructTypeTOCI          = 14,
        msodocexStructTypeExtLink       = 15,
        msodocexStructTypeIntLink       = 16,
        msodocexStructTypeFootnote      = 17,
        msodocexStructTypeEndnote       = 18,
        msodocexStructTypeTextbox       = 19,
        msodocexStructTypeHeader        = 20,
        msodocexStructTypeFooter        = 21,
        msodocexStructTypeInlineShape   = 22,
        msodocexStructTypeAnnotation    = 23,
        msodocexStructTypeSpanBlock     = 24,
        msodocexStructTypeLinkObjR      = 25,
        msodocexStructTypeArtifact      = 26,        // Media object - excel only [not mapped in NET ]
        msodocexStructTypeSpan          = 27,        // Run of text with the same attributes  - excel only ]	

        /// <summary>
        /// Values 28 to 35 continue the sequence without gaps for workbook, sheet, slide, chart and
        /// diagram nodes.
        /// </summary>
        msodocexStructTypeWorkbook      = 28,
        msodocexStructTypeWorksheet     = 29,
        msodocexStructTypeMacrosheet    = 30,
        msodocexStructTypeChartsheet    = 31,
        msodocexStructTypeDialogsheet   = 32,
        msodocexStructTypeSlide         = 33,
        msodocexStructTypeChart         = 34,
        msodocexStructTypeDiagram       = 35,
        /// <summary>
        /// Max has no initializer, so it takes the previous value plus one, which is 36; every type
        /// other than Nil therefore lies in the range 0 to Max - 1.
        /// </summary>
        msodocexStructTypeMax
    }
}
