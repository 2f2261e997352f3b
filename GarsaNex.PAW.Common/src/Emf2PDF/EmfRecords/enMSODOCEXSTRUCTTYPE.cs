/*
 * Structure node kinds numbered 0 to 35, bracketed by Nil at -1 and Max at 36.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    public enum enMSODOCEXSTRUCTTYPE
    {
        /// <summary>
        /// Nil is -1, outside the 0 to 35 range, so it can mark no node without colliding with a
        /// real kind; note that default(enMSODOCEXSTRUCTTYPE) is Para, not Nil.
        /// </summary>
        msodocexStructTypeNil = -1,
        msodocexStructTypePara = 0,
        msodocexStructTypeFigure = 1,
        msodocexStructTypeArticle = 2,
        msodocexStructTypeHeading = 3,
        msodocexStructTypeTable = 4,
        msodocexStructTypeTR = 5,
        msodocexStructTypeTD = 6,
        msodocexStructTypeTH = 7,
        msodocexStructTypeList = 8,
        msodocexStructTypeListItem = 9,
        msodocexStructTypeListBody = 10,
        msodocexStructTypeDocument = 11,
        msodocexStructTypePage = 12,
        msodocexStructTypeTOC = 13,
        msodocexStructTypeTOCI = 14,
        msodocexStructTypeExtLink = 15,
        msodocexStructTypeIntLink = 16,
        msodocexStructTypeFootnote = 17,
        msodocexStructTypeEndnote = 18,
        msodocexStructTypeTextbox = 19,
        msodocexStructTypeHeader = 20,
        msodocexStructTypeFooter = 21,
        msodocexStructTypeInlineShape = 22,
        msodocexStructTypeAnnotation = 23,
        msodocexStructTypeSpanBlock = 24,
        msodocexStructTypeLinkObjR = 25,
        msodocexStructTypeArtifact = 26,
        msodocexStructTypeSpan = 27,
        msodocexStructTypeWorkbook = 28,
        msodocexStructTypeWorksheet = 29,
        msodocexStructTypeMacrosheet = 30,
        msodocexStructTypeChartsheet = 31,
        msodocexStructTypeDialogsheet = 32,
        msodocexStructTypeSlide = 33,
        msodocexStructTypeChart = 34,
        msodocexStructTypeDiagram = 35,
        /// <summary>
        /// Max equals the count of real kinds from Para through Diagram, so it works as an
        /// exclusive upper bound or array length; a valid kind satisfies 0 &lt;= value &lt; Max.
        /// </summary>
        msodocexStructTypeMax = 36
    }
}
