/*
 * Turns one PowerPoint shape into XML tag nodes for a tagged document. Tag() first adds a wrapper
 * structure node through AddStructureNode when the shape is not an artifact and carries a custom
 * PDFTag. It then always builds the shape's own element with page, object ID, a one-step cursor
 * range, bounding box, alt or actual text, rotation and centre coordinates, and appends it to
 * DataNode at Order. Cursor is shared state that advances by one on each call, so consecutive
 * tagged items get adjacent ranges.
 */
using System;
using System.Linq;
using System.Xml;
using Microsoft.Office.Core;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

using GarsaNex.PAW.Common;

namespace GarsaNex.PAW.Converters.PowerPoint
{
    class TGFigure  : Taggable, ITagGenerator
    {
        public TGFigure(Taggable parent) :base(parent) { }

        public override string ObjectID
        { 
          get
          {
                // The parent's ObjectID gets a fixed prefix, so a parent ID of "12" gives
                // "wdTextFrameStory12".
                return "wdTextFrameStory" + Parent.ObjectID;
          }
        }

        public override bool Tag()
        {
            // A custom tag such as "H1" becomes an outer structure node, and the figure element
            // below sits inside it. Both nodes share UniqueId and the range Cursor to Cursor+1.
            if  (!Artifact &&  PDFTag != "Figure" &&  PDFTag != "Formula")
            {
                XmlNode parentNode = _tagsDoc.CreateNode(XmlNodeType.Element, PDFTag, "");
                parentNode.SetXMLAttributeValue(enMetaTags.ID, UniqueId); 
                parentNode.SetXMLAttributeValue(enMetaTags.PageNo, PageNumber.ToString());
                parentNode.SetXMLAttributeValue(enMetaTags.ObjectID, ObjectID);
                parentNode.SetXMLAttributeValue(enMetaTags.Block, "1");
                parentNode.SetXMLAttributeValue(enMetaTags.Inline, "any");
                if (((Lang != null) && (Lang != "")))
                {
                    parentNode.SetXMLAttributeValue(enMetaTags.Language, Lang);
                }
                parentNode.SetXMLAttributeValue(enMetaTags.Artifact, "no");
                parentNode.SetXMLAttributeValue(enMetaTags.CStartIndex, Cursor.ToString());
                parentNode.SetXMLAttributeValue(enMetaTags.CEndIndex, ((Cursor + 1)).ToString());
                AddStructureNode(parentNode);
            }
            // IsFormula wins first. Otherwise a non-artifact with PDFTag "H1" still gets "Figure",
            // because the wrapper above already carries H1. An artifact tagged "[Artifact]"
            // becomes "artifact", and any other PDFTag is used unchanged.
            string elementTag = IsFormula ? "Formula" :
                                !Artifact && PDFTag != "Figure" ? "Figure" :
                                PDFTag == "[Artifact]" ? "artifact" : PDFTag;
            XmlNode node = _tagsDoc.CreateNode(XmlNodeType.Element, elementTag, "");
            node.SetXMLAttributeValue(enMetaTags.ID, UniqueId );
            node.SetXMLAttributeValue(enMetaTags.PageNo, PageNumber.ToString());
            node.SetXMLAttributeValue(enMetaTags.ObjectID, ObjectID );
            node.SetXMLAttributeValue(enMetaTags.CStartIndex, Cursor.ToString());
            node.SetXMLAttributeValue(enMetaTags.CEndIndex, ((Cursor + 1)).ToString());
            node.SetXMLAttributeValue(enMetaTags.Block, "1");
            node.SetXMLAttributeValue(enMetaTags.Inline, "any");
            node.SetXMLAttributeValue(enMetaTags.MC, "yes");
            if (((Lang != null) && (Lang != "")))
            {
                node.SetXMLAttributeValue(enMetaTags.Language, Lang);
            }
            // Only autoshapes without text, rotated to some angle other than 0 or 180, get their
            // box moved.
            if (ParentShape.Type == MsoShapeType.msoAutoShape && ParentShape.TextFrame.HasText == MsoTriState.msoFalse && ParentShape.Rotation != 0 && ParentShape.Rotation != 180)
            {
                //Conflict in the Calculation of XPS- Arrows and Line Shape 0 height , width. in XPS .
                // this conflict does not exist in XPS Render. So we need to move Shape.
                // this is to handle shapes with rotation.
                float height = ParentShape.Height;
                float width = ParentShape.Width;
                float offsetwidth = width / 2;

                // With width 10, height 0, slide height 540 and Top 100, Left moves back 5. Bottom
                // becomes 5 + 540 - 100 = 445 and Top becomes 445 - 1 - 1 = 443. A width under 1
                // widens Right by 1.
                BoundingBox.Left -= offsetwidth;
                BoundingBox.Bottom = offsetwidth + ((float)Presentation.PageSetup.SlideHeight) - ParentShape.Top;
                BoundingBox.Top = BoundingBox.Bottom - ((height== 0f )?  1f: height) - 1f;
                BoundingBox.Right += (width < 1f)? 1 :0;

            }
            else if (ParentShape.Type == MsoShapeType.msoChart)
            {
                // Charts keep their box and only gain the IsChart flag.
                node.SetXMLAttributeValue(enMetaTags.IsChart, true);
            }
            // These are written after the adjustment above, so they reflect the moved box.
            node.SetXMLAttributeValue(enMetaTags.left, BoundingBox.XPath() );
            node.SetXMLAttributeValue(enMetaTags.top, BoundingBox.YPath() );

            if (Artifact)
            {
                node.SetXMLAttributeValue(enMetaTags.Artifact, "yes");
            }
            else
            {
                node.SetXMLAttributeValue(enMetaTags.alt, AltText );
                node.SetXMLAttributeValue(enMetaTags.ActualText, ActualText );
                if (IsBookmark)
                {
                    // AltText is used as the title, with ActualText as the fallback. No Title is
                    // written when both are empty.
                    string PDFTitle = (string.IsNullOrEmpty(AltText) ? ActualText : AltText);
                    if (!string.IsNullOrEmpty(PDFTitle))
                    {
                        node.SetXMLAttributeValue(enMetaTags.Title, StringUtility.GetReadableString(PDFTitle));
                    }
                }
                // Associate figure with configured root structure on the page
                string structxpath = string.Concat("//Structure//*[",
                                              "@left<=", "'" + BoundingBox.Left + "' and ",
                                              "@right>=", "'" + BoundingBox.Right + "' ", " and ",
                                              "@top<=", "'" + BoundingBox.Top + "' and ",
                                              "@bottom>=", "'" + BoundingBox.Bottom + "' and ",
                                              "@pageNo=", "'" + PageNumber.ToString() + "'", "]");
                // The XPath picks structure elements on the same page whose left, right, top and
                // bottom enclose this figure's box. Only the first match is used, and it is
                // skipped if it is marked as an artifact, leaving no ParentID.
                XmlNodeList bBoxNode = _rootStructsNode.SelectNodes(structxpath);
                // check if valid parent node found with required patterns or not
                if (bBoxNode.Count > 0 && bBoxNode[0].GetXMLAttributeValue(enMetaTags.Artifact) != "yes")
                {
                    node.SetXMLAttributeValue(enMetaTags.ParentID, bBoxNode[0].GetXMLAttributeValue(enMetaTags.ID));
                }
            }
            // These four attributes hold the raw box edges after any adjustment.
            node.SetXMLAttributeValue(enMetaTags.hyst, BoundingBox.Left.ToString());
            node.SetXMLAttributeValue(enMetaTags.hysb, BoundingBox.Top.ToString());
            node.SetXMLAttributeValue(enMetaTags.hyen, BoundingBox.Right.ToString() );
            node.SetXMLAttributeValue(enMetaTags.hyeb, BoundingBox.Bottom.ToString());
            // Rotation is recorded only for shapes that are not autoshapes. If reading it throws,
            // the angle stays 0.
            if (ParentShape != null && ParentShape.Type != MsoShapeType.msoAutoShape)
            {
                float rotateAngle  = 0;
                // Following step can throw exception if rotation angle not supported
                try
                {
                    rotateAngle = ParentShape.Rotation;
                }
                catch  (Exception )
                { }
                node.SetXMLAttributeValue(enMetaTags.ShapeRotation, rotateAngle.ToString() );
            }
            // These store the shape centre, so Left 100 with Width 50 gives 125.
            node.SetXMLAttributeValue(enMetaTags.RCoordinate, (ParentShape.Left+(ParentShape.Width/2)).ToString() );
            node.SetXMLAttributeValue(enMetaTags.SCoordinate, (ParentShape.Top + (ParentShape.Height / 2)).ToString() );
            node.SetXMLAttributeValue(enMetaTags.TextAlignOrientation, "Block" );


            // After appending, Cursor moves on by one, so this node's end index becomes the next
            // item's start index. The method always returns true.
            DataNode.AppendChild(node, Order);
            Cursor++;
            return true;
        }
    }
}
