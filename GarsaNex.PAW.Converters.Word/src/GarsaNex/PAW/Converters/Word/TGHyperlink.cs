/*
 * Tags a hyperlink that sits in a shape. The constructor copies its start and end from the parent,
 * along with one bounding box. For each bounding box, Tag then writes three nodes: a Link
 * structure node, a P data node and a link entry under hyperlinksNode. The three nodes of one box
 * share one ID value (the P's ID and the SF of both link nodes) and one story hash id as type,
 * which ties them together. The hyperlink's span is split evenly across the boxes.
 */
using System.Collections.Generic;
using System.Xml;
using Microsoft.Office.Interop.Word;
using GarsaNex.PAW.Common;
using BoundingBox = GarsaNex.PAW.Common.BoundingBox;

namespace GarsaNex.PAW.Converters.Word
{
  /// <summary>
  /// Represents an OOXML hyperlink
  /// </summary>
  internal class TGHyperlink : Taggable, ITagGenerator
  {
    /// <summary>
    /// OOXML Hyperlink object
    /// </summary>
    private readonly Microsoft.Office.Interop.Word.Hyperlink _hyperlink = null;

    /// <summary>
    /// Word Range Object
    /// </summary>
    private readonly Range _wordRange = null;

    /// <summary>
    /// Bounding boxes
    /// </summary>
    private List<BoundingBox> _boundingBoxes = new List<BoundingBox>();

    /// <summary>
    /// Start of the hyperlink
    /// </summary>
    public override int Start { get { return _start; } }

    /// <summary>
    /// End of the hyperlink
    /// </summary>
    public override int End { get { return _end; } }

    /// <summary>
    /// Hyperlink container node
    /// </summary>
    public override XmlNode TagXmlNode
    {
      get { return _hyperlinkXmlNode; }
    }

    /// <summary>
    /// Start position of the hyperlink
    /// </summary>
    private int _start = -1;

    /// <summary>
    /// End position of the hyperlink
    /// </summary>
    private int _end = -1;

    /// <summary>
    /// Hyperlink XML node
    /// </summary>
    private readonly XmlNode _hyperlinkXmlNode = null;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="hyperlink"></param>
    public TGHyperlink(Taggable parent, Microsoft.Office.Interop.Word.Hyperlink hyperlink)
      : base(parent)
    {
      _hyperlink = hyperlink;

      // _wordRange is left null here, so the label read in Tag is null.
      _wordRange = null;
      if (hyperlink == null) return;
      // With no hyperlink, or a parent that is neither a TGShapeRectangle nor an InlineShape,
      // start and end stay -1 and no box is added, so Tag's loop writes nothing.
      if ((parent as TGShapeRectangle) == null && (parent as InlineShape) == null) return;

      _start = Parent.Start;
      _end = Parent.End;
      // This is the only place a box is added, so the list holds at most one.
      _boundingBoxes.Add(new BoundingBox(parent.BoundingBox));
    }

    /// <summary>
    /// Method to produce the tags
    /// </summary>
    /// <returns></returns>
    public bool Tag()
    {
      Range rng = Rectangle.Range;
      string hashId = MSWordUtility.BuildStoryHashID(PageNumber, Rectangle, rng);
      string pn = PageNumber.ToString();
      string s = Start.ToString();
      var boundingBoxCount = _boundingBoxes.Count;
      // Each box gets an equal share of the span by integer division, e.g. Start 100, End 131 and
      // 3 boxes give 10 each: 100-110, 110-120 and 120-130, with the remainder dropped. With no
      // boxes this is 0 and the loop does not run.
      var perItemIncrementor = boundingBoxCount == 0 ? 0 : (End - Start) / boundingBoxCount;
      var href = _hyperlink.GetMetaAtt(enMetaTags.href).Encode();
      bool isShapeText = (Parent as TGShapeRectangle) != null || (Parent as InlineShape) != null;
      var strLabel = _wordRange ==null ? null: _wordRange.Text;
      bool strLabelExist = !string.IsNullOrWhiteSpace(strLabel);
      try
      {
        var boundingBoxIndex = 0;
        foreach (var boundingBox in _boundingBoxes)
        {
          // Read once per box and reused as the P node's ID and as the SF of both link nodes, so
          // they refer to each other.
          var link_structureAttributeNodeValue = Taggable.UniqueId;
          var thisStart = Start + (boundingBoxIndex * perItemIncrementor);
          var thisEnd = Start + ((boundingBoxIndex + 1) * perItemIncrementor);
          var strStart = thisStart.ToString();
          var strEnd = thisEnd.ToString();

          var tstruct = _tagsDoc.CreateNode(XmlNodeType.Element, "Link", "");
          tstruct.SetXMLAttributeValue(enMetaTags.PageNo, pn);
          tstruct.SetXMLAttributeValue(enMetaTags.Start, strStart);
          tstruct.SetXMLAttributeValue(enMetaTags.End, strEnd);
                tstruct.SetXMLAttributeValue(enMetaTags.ID, UniqueId);
          tstruct.SetXMLAttributeValue(enMetaTags.SF, link_structureAttributeNodeValue);
          tstruct.SetXMLAttributeValue(enMetaTags.Type, hashId);
          // The href is set on hyperlinksNode itself, once per box, with the same value each time.
          hyperlinksNode.SetXMLAttributeValue(enMetaTags.href, href);
          AddStructureNode(tstruct, rng);

          var data = _tagsDoc.CreateNode(XmlNodeType.Element, "P", "");
          data.SetXMLAttributeValue(enMetaTags.ID, link_structureAttributeNodeValue);
          data.SetXMLAttributeValue(enMetaTags.PageNo, pn);
          data.SetXMLAttributeValue(enMetaTags.Type, hashId);
          data.SetXMLAttributeValue(enMetaTags.Start, strStart);
          data.SetXMLAttributeValue(enMetaTags.End, strEnd);
          // Outside shapes the P carries layer, figure alt and the label as content, encoded only
          // when not blank; inside shapes it is marked as text.
          if (!isShapeText)
          {
            data.SetXMLAttributeValue(enMetaTags.Layer, Layer.ToString());
            data.SetXMLAttributeValue(enMetaTags.Alt, "figure");
            data.SetXMLAttributeValue(enMetaTags.Content, strLabelExist ? strLabel.Encode() : strLabel);
          }
          else
          {
            data.SetXMLAttributeValue(enMetaTags.Alt, "text");
          }
          data.SetXMLAttributeValue(enMetaTags.PaginationRegExPath, boundingBox.XPath());
          data.SetXMLAttributeValue(enMetaTags.PaginationRegExSubPath, boundingBox.YPath());
          
          data.SetXMLAttributeValue(enMetaTags.PrintOrder, PrintOrder.ToString());
          
          AddDataNode(data, null, false);

          // Gets the same range, SF and hash type as the Link structure node, then is appended
          // under hyperlinksNode.
          XmlNode link = CreateLinkNode(_hyperlink, boundingBox, CurrentPageNo, hashId);
          link.SetXMLAttributeValue(enMetaTags.Start, strStart);
          link.SetXMLAttributeValue(enMetaTags.End, strEnd);
          link.SetXMLAttributeValue(enMetaTags.ID, Taggable.UniqueId);
          link.SetXMLAttributeValue(enMetaTags.SF, link_structureAttributeNodeValue);
          link.SetXMLAttributeValue(enMetaTags.Type, hashId);
          hyperlinksNode.AppendChild(link);

          boundingBoxIndex++;
        }
      }
      catch (System.Exception ex)
      {
        throw ex;
      }
      return true;
    }

    /// <summary>The Link node of one box of the link, tied to its story by the hash id (type).</summary>
    private XmlNode CreateLinkNode(Microsoft.Office.Interop.Word.Hyperlink hyperlink, BoundingBox box, int pageNo, string hashId)
    {
      // Type is set from the story hash id on the node that CreateHyperlinkNode returns; Tag sets
      // the same value again.
      XmlNode link = CreateHyperlinkNode(hyperlink, box, pageNo);
      link.SetXMLAttributeValue(enMetaTags.Type, hashId);
      return link;
    }
  }
}
