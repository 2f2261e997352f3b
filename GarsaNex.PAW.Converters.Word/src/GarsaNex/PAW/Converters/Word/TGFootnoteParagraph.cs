/*
 * Tags one paragraph of a footnote or endnote story. The first paragraph of each note creates a
 * Note structure node, with a Lbl data node holding the note's reference label. Later paragraphs
 * of the same note find that Note by its span and story type and skip straight to body tagging. In
 * the label cases, _range.Start is moved to where the note text begins, so the body tagging that
 * follows works on the trimmed range.
 */
using System.Xml;
using Microsoft.Office.Interop.Word;
using GarsaNex.PAW.Common;

namespace GarsaNex.PAW.Converters.Word
{
  /// <summary>
  /// OOXML TagGenerator for an endnote or footnote Paragraph
  /// </summary>
  internal class TGFootnoteParagraph : TGParagraph
  {
    /// <summary>
    /// Constructor for the OOXML footnote/endnote Paragraph
    /// Initializes base members
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="paragraph"></param>
    public TGFootnoteParagraph(Taggable parent, Paragraph paragraph)
      : base(parent, paragraph)
    {
    }

    /// <summary>
    /// Tag the content
    /// </summary>
    /// <returns></returns>
    public override bool Tag()
    {
      // Paragraphs with no range or no text are reported as success without creating any Note.
      if (_range == null || StringUtility.IsStringEmpty(_range.Text)) return true;
      var closedStart = _range.Start; var closedEnd = _range.End; var wordStoryId = _range.StoryType;
      // Looks for a Note of this story type whose span already encloses the paragraph, e.g. a Note
      // with start 40 and end 120 matches a paragraph at 60..90; a new Note is built only when
      // none matches.
      var structureNode = _rootStructsNode.SelectSingleNode("Note[@end>@start and @start<='" + closedStart.ToString() + "' and @end>='" + closedEnd.ToString() + "' and @type='" + wordStoryId.ToString() + "']");
      if (structureNode == null)
      {
        structureNode = _tagsDoc.CreateNode(XmlNodeType.Element, "Note", "");
        structureNode.SetXMLAttributeValue(enMetaTags.ID, UniqueId);
        structureNode.SetXMLAttributeValue(enMetaTags.Container, "yes");
        structureNode.SetXMLAttributeValue(enMetaTags.PageNo, CurrentPageNo.ToString());
        structureNode.SetXMLAttributeValue(enMetaTags.Type, wordStoryId.ToString());
        structureNode.SetXMLAttributeValue(enMetaTags.Layer, Layer.ToString());
        structureNode.SetXMLAttributeValue(enMetaTags.Alt, "any");
        //not sure if Figure or Block type?
        structureNode.SetXMLAttributeValue(enMetaTags.SubType, "Block");
        structureNode.SetXMLAttributeValue(enMetaTags.Start, closedStart.ToString());
        int wordEnd;
        var figureTitle = "";
        var figureTitleStart = closedStart;
        Range reference = null;
        switch (wordStoryId)
        {
          case WdStoryType.wdEndnotesStory: //wdEndnotesStory
            // Only the first endnote in the paragraph is used; the label is the text from the
            // paragraph start up to where that endnote's text begins.
            var endnote = _range.Endnotes[1];
            var surroundingRange = endnote.Range;
            wordEnd = surroundingRange.Start;
            reference = GetSubRange(_range, figureTitleStart, wordEnd);
            figureTitle = string.IsNullOrWhiteSpace(reference.Text) ? endnote.Reference.Text : reference.Text;
            // A label that holds the \x0002 control character or is blank is rebuilt from the
            // note's number style, starting number and index.
            if (figureTitle.Contains("\x0002") || string.IsNullOrWhiteSpace(figureTitle))
              figureTitle = GetNumbringText(endnote.Reference.EndnoteOptions.NumberStyle, endnote.Reference.EndnoteOptions.StartingNumber, endnote.Index);
            structureNode.SetXMLAttributeValue(enMetaTags.End, (surroundingRange.End + 1).ToString());
            // Moving the start past the label leaves only the note text for the list or section
            // tagging below.
            _range.Start = surroundingRange.Start;
            break;
          case WdStoryType.wdFootnotesStory: //wdFootnotesStory
            var footnote = _range.Footnotes[1];
            var snRange = footnote.Range;
            wordEnd = snRange.Start;
            reference = GetSubRange(_range, figureTitleStart, wordEnd);
            figureTitle = string.IsNullOrWhiteSpace(reference.Text) ? footnote.Reference.Text : reference.Text;
            if (figureTitle.Contains("\x0002") || string.IsNullOrWhiteSpace(figureTitle))
              figureTitle = GetNumbringText(footnote.Reference.FootnoteOptions.NumberStyle, footnote.Reference.FootnoteOptions.StartingNumber, footnote.Index);
            structureNode.SetXMLAttributeValue(enMetaTags.End, (snRange.End + 1).ToString());
            _range.Start = snRange.Start;
            break;
          default:
            // Other story types get an empty label: wordEnd equals the start, so the Lbl spans
            // zero characters and has Length 0.
            wordEnd = closedStart;
            structureNode.SetXMLAttributeValue(enMetaTags.End, closedEnd.ToString());
            break;
        }

        // The Lbl is added as data under the node that AddStructureNode returns for the new Note.
        AddDataNode(_tagsDoc.CreateNodeWithAttributes(
          "Lbl",
          "", new System.Collections.Generic.Dictionary<enMetaTags, object>()
          {
            { enMetaTags.ID, UniqueId},
            { enMetaTags.PageNo, CurrentPageNo},
            { enMetaTags.Type, StoryID},
            { enMetaTags.Start, figureTitleStart},
            { enMetaTags.End, wordEnd},
            { enMetaTags.Content, figureTitle},
            { enMetaTags.Length, string.IsNullOrEmpty(figureTitle) ? 0 : figureTitle.Length},
            { enMetaTags.Layer, Layer},
            { enMetaTags.Alt, "text"},
            { enMetaTags.PrintOrder, PrintOrder},
          }), AddStructureNode(structureNode, null), false);
      }

      // List tagging is used only when the range has a list that MSWordUtility accepts and its
      // first paragraph still starts at the original start; otherwise a failed TagParagraphSection
      // makes Tag return false.
      if ((_range.ListFormat != null) && (_range.ListFormat.List != null) && MSWordUtility.IsListValid(_range.ListFormat.List) && _range.Paragraphs[1].Range.Start == closedStart)
      {
        var list = new TGListParagraph(this, _range.Paragraphs[1]);
        list.Tag();
      }
      else
      {
        if (!TagParagraphSection(closedStart)) return false;
      }

      return true;
    }
  }
}
