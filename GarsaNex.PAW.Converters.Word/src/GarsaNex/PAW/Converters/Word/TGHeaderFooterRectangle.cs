using System.Xml;
using Microsoft.Office.Interop.Word;
using GarsaNex.PAW.Common;

namespace GarsaNex.PAW.Converters.Word
{
  /// <summary>
  /// OOXML generator for a textbox that is being used as a Header or Footer
  /// header/footer text is tagged on every page instead of just one instance for all pages
  /// </summary>
  internal class TGHeaderFooterRectangle : Taggable, ITagGenerator
  {
    /// <summary>
    /// Most resilient approach to getting header/footer text box rectangle
    /// </summary>
    public override Rectangle Rectangle
    {
      get
      {
        try
        {
          // Cached rectangles can go stale once Word re-paginates, so a valid cached one is reused
          // and an invalid one is looked up again.
          if (MSWordUtility.IsValidRect(_rectangle)) return _rectangle;
          refreshRectangle();
        }
        catch (System.Exception ex) { refreshRectangle(); } //handle RPC server error related to trying to get the rectangle from Word
        return _rectangle;
      }
    }

    /// <summary>
    /// Refresh the header/footer rectangle
    /// </summary>
    protected void refreshRectangle()
    {
      Page p = null;
      {
        if (_rectRange != null)
        {
          //first try to get using startPos - should be strongest
          try
          {
            // The lookup is limited to the page this generator was created for, in the first pane
            // of the Word window.
            p = WordConverter.WWin.Panes[1].Pages[PageNumber];
            foreach (Rectangle rn in p.Rectangles)
            {
              if (MSWordUtility.IsValidRect(rn))
              {
                // First pass: exact match on geometry, type and range bounds recorded in the
                // constructor.
                if ((rn.Left == rectLeft) && (rn.Top == rectTop) && (rn.Height == rectHeight) && (rectWidth == rn.Width) && (rn.GetRectangleType() == rectType) && (rectRangeStart == rn.Range.Start) && (rn.Range.End == rectRangeEnd))
                {
                  _rectangle = rn;
                  return;
                }
              }
            }
            //try to find by left, top, height, width and type
            foreach (Rectangle rn in p.Rectangles)
            {
              if (MSWordUtility.IsValidRect(rn))
              {
                if ((rn.Left == rectLeft) && (rn.Top == rectTop) && (rn.Height == rectHeight) && (rectWidth == rn.Width) && (rn.GetRectangleType() == rectType))
                {
                  _rectangle = rn;
                  return;
                }
              }
            }
          }
          catch
          { }

        }

      }

      // No match, or an exception, leaves the rectangle null, and Tag then emits nothing.
      _rectangle = null;
    }

    /// <summary>
    /// New rectangle instance
    /// </summary>
    private Microsoft.Office.Interop.Word.Rectangle _rectangle = null;

    /// <summary>
    /// New RectRange instance
    /// </summary>
    private Range _rectRange = null; //used for tagging

    private bool _isFirstHeaderOnPage;
    private bool _isHeader;

    /// <summary>
    /// Header/footer rectangle constructor
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="rect"></param>
    /// <param name="isFirstHeaderOnPage"></param>
    /// <param name="isHeader"></param>
    public TGHeaderFooterRectangle(Taggable parent, Rectangle rect, bool isFirstHeaderOnPage, bool isHeader)
      : base(parent)
    {
      _rectangle = rect;
      // An invalid rectangle leaves the cached metrics unset, so later lookups cannot match and
      // Tag produces nothing.
      if (!MSWordUtility.IsValidRect(_rectangle)) return;
      _rectRange = _rectangle.Range;
      rectLeft = rect.Left; rectWidth = rect.Width; rectTop = rect.Top; rectHeight = rect.Height;
      rectRangeEnd = _rectRange.End; rectRangeStart = _rectRange.Start;
      rectType = rect.GetRectangleType();

      //only tag the first page as there the header/footer dims are the same for all pages
      _isFirstHeaderOnPage = isFirstHeaderOnPage;
      _isHeader = isHeader;
    }

    /// <summary>
    /// Produce the OOXML
    /// </summary>
    /// <returns></returns>
    public override bool Tag()
    {
      // A null rectangle is not an error: nothing is tagged and true is returned.
      Rectangle rect = Rectangle; if (rect == null) return true;
      Range rng = rect.Range;
      var bodyType = ""; //Header or Footer

      var hashId = string.Empty;
      var fn = _isHeader ? "Header" : "Footer";
      switch (rng.StoryType)
      {
        case WdStoryType.wdEvenPagesHeaderStory:
        case WdStoryType.wdPrimaryHeaderStory:
        case WdStoryType.wdFirstPageHeaderStory:
          bodyType = "Header"; break;
        case WdStoryType.wdEvenPagesFooterStory:
        case WdStoryType.wdPrimaryFooterStory:
        case WdStoryType.wdFirstPageFooterStory:
          bodyType = "Footer"; break;
        // For a text frame the story type does not say header or footer, so the flag from the
        // caller decides. The page and rectangle index give a stable type id.
        case WdStoryType.wdTextFrameStory:
          bodyType = fn;
          hashId = WdStoryType.wdTextFrameStory.ToString() + "-" + PageNumber.ToString() + "-" + RectangleIndex.ToString();

          //just because it's ridden as a text frame story, we don't really know it's a header or footer - input from front-end
          //so we use input from the shape generator to tell us whether to generate a header OR a footer, and just never do 
          //both in case it's a text box or whatever
          _isFirstHeaderOnPage = _isHeader;
          break;
      }
      // Footers are emitted on every call; headers only when flagged as the first header on the
      // page.
      if (bodyType.Equals("Footer") || (bodyType.Equals("Header") && _isFirstHeaderOnPage))
      {
        var structureNode = _tagsDoc.CreateNode(XmlNodeType.Element, bodyType, "");
      var st = rect.Top.ToString(); var et = (rect.Top + rect.Height).ToString();
      var regPath = "0,0,999999,999999";
      // The vertical band is stretched to the page edge: a header covers from 0 down to its
      // bottom, a footer from its top down to 999999. For example, a header with Top 700 and
      // Height 40 gives "0,740,740,0".
      if (bodyType == "Header") st = "0"; else et = "999999";
      var regSubPath = st + "," + et + "," + et + "," + st;
      
      structureNode.SetXMLAttributeValue(enMetaTags.PaginationRegExPath, regPath);
      structureNode.SetXMLAttributeValue(enMetaTags.PaginationRegExSubPath, regSubPath);
      structureNode.SetXMLAttributeValue(enMetaTags.ID, UniqueId);
        structureNode.SetXMLAttributeValue(enMetaTags.PageNo, PageNumber.ToString());
      structureNode.SetXMLAttributeValue(enMetaTags.PaginationRegExSubPathFlipped, "0");
      string s = _rectRange.Text; if (!string.IsNullOrWhiteSpace(s)) structureNode.SetXMLAttributeValue(enMetaTags.Content, s.Encode());
      structureNode.SetXMLAttributeValue(enMetaTags.Left, rect.Left.ToString());
      structureNode.SetXMLAttributeValue(enMetaTags.Right, (rect.Left + rect.Width).ToString());
      structureNode.SetXMLAttributeValue(enMetaTags.Top, rect.Top.ToString());
      structureNode.SetXMLAttributeValue(enMetaTags.Bottom, (rect.Top + rect.Height).ToString());
      structureNode.SetXMLAttributeValue(enMetaTags.Type, !string.IsNullOrWhiteSpace(hashId) ? hashId : MSWordUtility.BuildStoryHashID(PageNumber, rect, rng));
      structureNode.SetXMLAttributeValue(enMetaTags.Fullpage, "yes");
        structureNode.SetXMLAttributeValue(enMetaTags.PaginationSubType, "Pagination");
        structureNode.SetXMLAttributeValue(enMetaTags.PaginationPattern, bodyType);
        structureNode.SetXMLAttributeValue(enMetaTags.PaginationPatternRegEx, bodyType == "Header" ? "{Top}" : "{Bottom}");
        structureNode.SetXMLAttributeValue(enMetaTags.Layer, "-1");
        structureNode.SetXMLAttributeValue(enMetaTags.Alt, "any");

        // Page artifacts lie outside the reading order, so start and end are both 0.
        structureNode.SetXMLAttributeValue(enMetaTags.Start, "0");
        structureNode.SetXMLAttributeValue(enMetaTags.End, "0");
        // Text the user marked vital (VitalContent checkpoint) stays content, not a page artifact.
        if (rect.GetMetaAtt(enMetaTags.IsVitalContent) != bool.TrueString)
            structureNode.SetXMLAttributeValue(enMetaTags.PageArtifact, "yes");
        structureNode.SetXMLAttributeValue(enMetaTags.PrintOrder, PrintOrder.ToString());
        AddDataNode(structureNode, null, false);
        return true;
      }
      else
      {
        //ignore all other header/footer entries here
        return true;
      }
    }
  }
}
