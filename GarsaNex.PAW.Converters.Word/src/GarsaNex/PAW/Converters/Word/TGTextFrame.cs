/*
 * Turns a Word range that stands for a text frame into one XML element in the shared tags
 * document. The constructor only stores the range and an element name, and Tag does all the work.
 * Tag reads the frame's rectangle, page, layer and print order, writes them as attributes and
 * hands the node to AddDataNode. Figure frames get two extra attributes.
 */
using DocumentFormat.OpenXml;
using System;
using System.Xml;
using Wordprocessing = DocumentFormat.OpenXml.Wordprocessing;
using System.Drawing;

namespace GarsaNex.PAW.Converters.Word
{
    class TGTextFrame : Taggable
    {
        #region Data Members
        readonly string _type;
        /// <summary>
        /// Range the frame covers; its Start, End and Text supply the strt, end and figure title
        /// attributes.
        /// </summary>
        readonly Microsoft.Office.Interop.Word.Range _range;
        #endregion

        #region Constructor
        public TGTextFrame(Taggable parent, Microsoft.Office.Interop.Word.Range range, string type) : base(parent)
        {
            this._range = range;
            this._type = type;
        }
        #endregion

        #region ITagGenerator Members

        /// <summary>
        /// Generates the node item for the element and fills it with the element's data.
        /// </summary>
        /// <returns>True, indicating success.</returns>
        public override bool Tag()
        {
            // Geometry and range bounds are read into locals once, so each COM property is fetched
            // a single time before the attributes are written.
            Microsoft.Office.Interop.Word.Rectangle rect = this.Rectangle;
            float rectLeft = rect.Left;
            float rectTop = rect.Top;
            float rectWidth = rect.Width;
            float rectHeight = rect.Height;
            int rangeStart = this._range.Start;
            int rangeEnd = this._range.End;
            String pageNo = this.CurrentPageNo.ToString();

            // The element name is the type string given to the constructor, so a type of "Figure"
            // yields a Figure element with no namespace.
            XmlNode nodeItem = ((XmlDocument)Taggable._tagsDoc).CreateNode(XmlNodeType.Element, this._type, "");
            nodeItem.SetXMLAttributeValue(enMetaTags.id, UniqueId);
            nodeItem.SetXMLAttributeValue(enMetaTags.IsAnchored, "yes");
            nodeItem.SetXMLAttributeValue(enMetaTags.pg, pageNo);
            nodeItem.SetXMLAttributeValue(enMetaTags.storyhash, MSWordUtility.BuildStoryHashID(this.CurrentPageNo, rect, _range));
            nodeItem.SetXMLAttributeValue(enMetaTags.layernumber, this.Layer.ToString());
            nodeItem.SetXMLAttributeValue(enMetaTags.strt, rangeStart.ToString());
            nodeItem.SetXMLAttributeValue(enMetaTags.end, rangeEnd.ToString());
            nodeItem.SetXMLAttributeValue(enMetaTags.left, rectLeft.ToString());
            nodeItem.SetXMLAttributeValue(enMetaTags.top, rectTop.ToString());
            // Right and bottom are derived edges: left 72 and width 144 give right 216.
            nodeItem.SetXMLAttributeValue(enMetaTags.right, (rectLeft + rectWidth).ToString());
            nodeItem.SetXMLAttributeValue(enMetaTags.bottom, (rectTop + rectHeight).ToString());
            nodeItem.SetXMLAttributeValue(enMetaTags.printorder, this.PrintOrder.ToString());

            // Only the exact, case-sensitive string "Figure" adds the title text, which is the
            // whole range text, and a block display type.
            if (this._type == "Figure")
            {
                nodeItem.SetXMLAttributeValue(enMetaTags.FigureTitleText, this._range.Text);
                nodeItem.SetXMLAttributeValue(enMetaTags.displayTagType, "Block");
            }
        
            AddDataNode(nodeItem, null, false);
            return true;
        }

        #endregion
    }
}
