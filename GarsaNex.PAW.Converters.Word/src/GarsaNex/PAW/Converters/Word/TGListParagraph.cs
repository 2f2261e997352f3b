using System.Xml;
using Microsoft.Office.Interop.Word;
using GarsaNex.PAW.Common;

namespace GarsaNex.PAW.Converters.Word
{
  /// <summary>
  /// OOXML Tag Generator for a ListString format
  /// </summary>
  internal class TGListParagraph : TGParagraph
  {
    /// <summary>
    /// Constructor for the OOXML TagGenerator for a ListParagraph
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="paragraph"></param>
    public TGListParagraph(Taggable parent, Paragraph paragraph)
      : base(parent, paragraph)
    {
    }

    /// <summary>
    /// Tag the content
    /// </summary>
    /// <returns></returns>
    public override bool Tag()
    {
      try
      {
        if (_range == null) return true;

        var listFormat = _range.ListFormat;
        // Picture bullets and the "˗" list string are treated as bullet figures rather than text
        // labels.
        bool bulletLabel = listFormat.ListPictureBullet != null || listFormat.ListString == "˗";
        bool emptyString = StringUtility.IsStringEmpty(_range.Text);
        var listString = listFormat.ListString;
        bool emptyListString = string.IsNullOrEmpty(listString);

        // Empty paragraphs without a bullet figure get no list label, only the base paragraph tagging.
        if (emptyString && !bulletLabel)
          return base.Tag();

        var rangeStart = _range.Start;
        _storyId = MSWordUtility.BuildStoryHashID(PageNumber, Rectangle, _range);
        // The list item structure is found as a zero-length node at the paragraph start in the
        // same story; without it no label is added.
        var structNodePath = "//Structure//*[@start='" + rangeStart.ToString() + "' and @end='" + rangeStart.ToString() + "' and @type='" + _storyId + "']";
        XmlNode parentNode = _rootStructsNode.SelectSingleNode(structNodePath);
        if (parentNode == null) return base.Tag();
        _addDataNode(bulletLabel, emptyString, emptyListString, listString, rangeStart, parentNode, 0);
        return base.Tag();
      }
      catch (System.Exception ex)
      {
        log.Error(ex);
        throw;
      }
    }

    /// <summary>
    /// Logger from log4net
    /// </summary>
    private readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(TGListParagraph));

    /// <summary>
    /// Storied unique identifier member of the OOXMLparagraph.
    /// </summary>
    private string _storyId;

    /// <summary>
    /// StoryId property
    /// </summary>
    public override string StoryID { get { return _storyId; } }

    /// <summary>
    /// Creates a Span node to wrap a ListString
    /// Overload suffices when Range start/end determine strings end position.
    /// </summary>
    /// <param name="bBulletLabel"></param>
    /// <param name="emptyString"></param>
    /// <param name="emptyListString"></param>
    /// <param name="listString"></param>
    /// <param name="rangeStart"></param>
    /// <param name="parentNode"></param>
    /// <param name="end"></param>
    private void _addDataNode(bool bBulletLabel, bool emptyString, bool emptyListString, string listString, int rangeStart, XmlNode parentNode, int end)
    {
      // Text labels are skipped for empty paragraphs, while bullet figures are still emitted.
      if (!bBulletLabel && emptyString) return;

      #region construction

      XmlNode structureNode = _tagsDoc.CreateNodeWithAttributes(
        bBulletLabel ? "Figure" : "Span",
        "", new System.Collections.Generic.Dictionary<enMetaTags, object>()
        {
          { enMetaTags.ID, UniqueId },
          { enMetaTags.PageNo, CurrentPageNo },
          { enMetaTags.Type, _storyId },
          { enMetaTags.Layer, Layer + 2 },
          { enMetaTags.Alt, bBulletLabel ? "figure" : "text" },
          { enMetaTags.Content, bBulletLabel ? "" : listString + " " },
          { enMetaTags.Start, rangeStart },
          { enMetaTags.End, rangeStart + ((parentNode == null) ? end : 0) },
          { enMetaTags.PrintOrder, PrintOrder },
          { enMetaTags.SubType, bBulletLabel ? "Inline" : null },
          { enMetaTags.href, bBulletLabel ? "Bullet" : null },
        });

      if (bBulletLabel)
      {
        BoundingBox bb = GetRangeBoundingBox(_range);
        var left = bb.Left;
        var top = bb.Top;
        var bottom = bb.Bottom;
        structureNode.SetXMLAttributeValue(enMetaTags.Left, left);
        // An empty list string leaves the bullet with no text height, so a fixed box of 5 above to
        // 10 below the top is used, 15 points wide.
        structureNode.SetXMLAttributeValue(enMetaTags.Top, emptyListString ? top - 5 : top);
        structureNode.SetXMLAttributeValue(enMetaTags.Right, left + 15);
        structureNode.SetXMLAttributeValue(enMetaTags.Bottom, emptyListString ? top + 10 : bottom);
        structureNode.SetXMLAttributeValue(enMetaTags.PrincipalMask, "yes");
      }

      #endregion

      // The label goes under the found list-item structure node rather than the default parent.
      AddDataNode(structureNode, parentNode, true);
    }
  }
}
