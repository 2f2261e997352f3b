/*
 * Parses a comment record and goes further only when the integer after the data size matches the
 * signature constant; otherwise only DataSize is kept. Begin and end struct-node comments open and
 * close structure nodes on PDF while parsing runs, so the nesting follows the order in which
 * records are constructed. Text-run comments store their counts. WritePDF draws nothing, and
 * GetTagName maps a struct type to a tag string.
 */
using GarsaNex.PAW.EmfParser.EmfObjects;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
  class EMR_COMMENT : EmRecord
  {
    /// <summary>
    /// Compared with the second integer of the comment data. A mismatch ends parsing immediately.
    /// </summary>
    private const ulong msodocexsignature = 0x50504E55;

    public EMR_COMMENT(EMFXmlWriter parent) : base(parent)
    {
      // Stored before the signature check, so every comment record keeps its DataSize.
      int dataSize = GetInt32();
      this["DataSize"] = dataSize;
      if (msodocexsignature != (ulong)GetInt32())
        return;
      enMSODOCEXCOMMENT commentType = (enMSODOCEXCOMMENT)GetInt32();
      this["commentType"] = commentType;
      this["commentTypeID"] = (int)commentType;
      switch (commentType)
      {
        case enMSODOCEXCOMMENT.msodocexcommentBeginStructNode:
          {
            int idNodeParent = GetInt32();
            this["idNodeParent"] = idNodeParent;
            int iSortOrder = GetInt32();
            this["iSortOrder"] = iSortOrder;
            int idNode = GetInt32();
            this["idNode"] = idNode;
            enMSODOCEXSTRUCTTYPE nodetype = (enMSODOCEXSTRUCTTYPE)GetInt32();
            // Slide nodes are opened and stored as Figure nodes, so both the PDF structure node
            // and the nodetype attribute say Figure.
            if (nodetype == enMSODOCEXSTRUCTTYPE.msodocexStructTypeSlide)
              nodetype = enMSODOCEXSTRUCTTYPE.msodocexStructTypeFigure;
            // The node is opened using only the four values read so far. The alt text and later
            // fields are read after it, in a fixed order that must be kept.
            PDF.BeginEMFStructurNode(idNodeParent, nodetype, idNode, iSortOrder);
            this["nodetype"] = nodetype;
            this["nodetypeID"] = (int)nodetype;
            this["pwchAltText"] = GetUnicodeString();
            // Only Heading and Page nodes carry an extra integer before fContentNode. For every
            // other type, nothing is read here.
            switch (nodetype)
            {
              case enMSODOCEXSTRUCTTYPE.msodocexStructTypeHeading:
                this["iHeadingLevel"] = GetInt32();
                break;
              case enMSODOCEXSTRUCTTYPE.msodocexStructTypePage:
                this["iPage"] = GetInt32();
                break;
            }
            this["fContentNode"] = GetInt32();
            this["cwchAltText"] = GetUnicodeString();
          }
          break;
        // These comment types are recognised but read no further fields.
        case enMSODOCEXCOMMENT.msodocexcommentExternalHyperlink:
          break;
        case enMSODOCEXCOMMENT.msodocexcommentInternalHyperlink:
          break;
        case enMSODOCEXCOMMENT.msodocexcommentUnicodeForNextTextOut:
          break;
        case enMSODOCEXCOMMENT.msodocexcommentColorMapEnable:
          break;
        case enMSODOCEXCOMMENT.msodocexcommentUnicodeForNextTextOutRTL:
          break;
        case enMSODOCEXCOMMENT.msodocexcommentColorInfo:
          break;
        case enMSODOCEXCOMMENT.msodocexcommentExternalHyperlinkRctfv:
          break;
        case enMSODOCEXCOMMENT.msodocexcommentInternalHyperlinkRctfv:
          break;
        case enMSODOCEXCOMMENT.msodocexcommentEPSStart:
          break;
        case enMSODOCEXCOMMENT.msodocexcommentEPSColor:
          break;
        case enMSODOCEXCOMMENT.msodocexcommentEPSSpotImage:
          break;
        case enMSODOCEXCOMMENT.msodocexcommentEPSCMYKJPEG:
          break;
        // Both text-run directions share the same three integer fields.
        case enMSODOCEXCOMMENT.msodocexcommentBeginTextRun:
        case enMSODOCEXCOMMENT.msodocexcommentBeginTextRunRTL:
          {
              this["lcid"] = GetInt32();
              this["cGlyphIndex"] = GetInt32();
              this["cwchActualText"] = GetInt32();
              break;
          }
        case enMSODOCEXCOMMENT.msodocexcommentEndTextRun:
          {

              break;//not needed
          }
        // Closes the node opened by the matching begin comment through BeginEMFStructurNode.
        case enMSODOCEXCOMMENT.msodocexcommentEndStructNode:
          PDF.EndEMFStructurNode();
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Returns false because comments only affect the structure at parse time and produce no
    /// drawing.
    /// </summary>
    protected override bool WritePDF()
    {
      return false;
    }

    /// <summary>
    /// Para maps to P, and any value not listed maps to an empty string.
    /// </summary>
    public string GetTagName(enMSODOCEXSTRUCTTYPE type)
    {
        switch (type)
        {
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeAnnotation: return "Annotation";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeArticle: return "Article";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeArtifact: return "Artifact";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeChart: return "Chart";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeChartsheet: return "Chartsheet";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeDiagram: return "Diagram";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeDialogsheet: return "Dialogsheet";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeDocument: return "Document";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeEndnote: return "Endnote";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeExtLink: return "ExtLink";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeFigure: return "Figure";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeFooter: return "Footer";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeFootnote: return "Footnote";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeHeader: return "Header";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeHeading: return "Heading";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeInlineShape: return "InlineShape";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeIntLink: return "IntLink";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeLinkObjR: return "LinkObjR";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeList: return "List";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeListBody: return "ListBody";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeListItem: return "ListItem";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeMacrosheet: return "Macrosheet";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeMax: return "Max";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeNil: return "Nil";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypePage: return "Page";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypePara: return "P";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeSlide: return "Slide";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeSpan: return "Span";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeSpanBlock: return "SpanBlock";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeTable: return "Table";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeTD: return "TD";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeTextbox: return "Textbox";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeTH: return "TH";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeTOC: return "TOC";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeTOCI: return "TOCI";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeTR: return "TR";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeWorkbook: return "Workbook";
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeWorksheet: return "Worksheet";
            default: return "";
        }
    }
  }
}
