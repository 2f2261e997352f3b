/*
 * Turns one rectangle of a Word page into a Figure or Formula data node carrying its page, box,
 * polygon paths, range start and end and print order. When hyperlinks sit on the shape's anchor,
 * its text frame or the inline picture's range, it also emits Link and hyperlink nodes. The
 * constructor captures the rectangle's geometry, type and range bounds, which lets the Rectangle
 * property find an equal rectangle again through refreshRectangle once the stored COM object is no
 * longer valid. Tag reads those captured values, and CreateLink pairs each Link data node with a
 * hyperlink node whose parent id is the link's id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Runtime.InteropServices;
using log4net;
using GarsaNex.PAW.Common;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;

using Office = Microsoft.Office.Core;

namespace GarsaNex.PAW.Converters.Word
{
    using Word = Microsoft.Office.Interop.Word;

    /// <summary>
    /// Tag generator for a single page rectangle, placed two layers above its parent.
    /// </summary>
    class TGShapeRectangle : Taggable, ITagGenerator
    {
        private Microsoft.Office.Interop.Word.Rectangle _rectangle;
        private Microsoft.Office.Interop.Word.Range _rectRange;
        /// <summary>
        /// The constructor sets at most one of these two fields: a floating shape in the range
        /// wins, and the first inline picture is the fallback. Both stay null for an invalid
        /// rectangle or an empty range, and Tag then emits nothing.
        /// </summary>
        private Microsoft.Office.Interop.Word.Shape _shape;
        private Microsoft.Office.Interop.Word.InlineShape _inlineShape;
        private BoundingBox _boundingBox;
        private BoundingPolygon _boundingPolygon;
        /// <summary>
        /// Character positions of the rectangle's range, copied once at construction; they stay 0
        /// when the rectangle was invalid.
        /// </summary>
        private int _start;
        private int _end;
        /// <summary>
        /// A shape rectangle of a page: the floating shape or inline picture its range holds, the range's
        /// start and end, and the rectangle's box (as a box and a polygon).
        /// </summary>
        public TGShapeRectangle(Taggable parent, Microsoft.Office.Interop.Word.Rectangle rect) : base(parent)
        {
            _rectangle = rect;
            // A null or invalid rectangle leaves every other field at its default, so Tag returns
            // early because no shape was found.
            if (rect == null || !MSWordUtility.IsValidRect(rect))
                return;
            _rectRange = rect.Range;
            _start = _rectRange.Start;
            _end = _rectRange.End;
            Word.ShapeRange shapes = _rectRange.ShapeRange;
            if (shapes != null && shapes.Count > 0)
                foreach (Word.Shape shape in shapes) { _shape = shape; break; }
            else if (_rectRange.InlineShapes.Count > 0)
                _inlineShape = _rectRange.InlineShapes[1];
            // These snapshot values are the keys that refreshRectangle compares against when the
            // live rectangle has to be found again.
            rectTop = rect.Top; rectWidth = rect.Width; rectHeight = rect.Height; rectLeft = rect.Left;
            rectRangeStart = _start; rectRangeEnd = _end;
            rectType = rect.GetRectangleType();
            // The box runs from left/top to left+width/top+height, e.g. Left 72, Top 100, Width
            // 200, Height 50 gives (72, 100, 272, 150).
            _boundingBox = new BoundingBox(rect.Left, rect.Top, rect.Left + rect.Width, rect.Top + rect.Height);
            _boundingPolygon = new BoundingPolygon(_boundingBox);
        }

        #region ITagGenerator Members

        public override int Layer
        {
            // Link nodes built in CreateLink record this value as their original layer.
            get { return Parent.Layer + 2; }
        }

        public override Microsoft.Office.Interop.Word.Rectangle Rectangle
        {
            // Returns the stored rectangle while it still validates. If it does not, or if the
            // check itself throws, the page is searched again, and the result may be null.
            get
            {
                try
                {
                    if (MSWordUtility.IsValidRect(_rectangle))
                        return _rectangle;
                    else
                        refreshRectangle();
                }
                catch (Exception)
                {
                    refreshRectangle();
                }
                return _rectangle;
            }
        }

        /// <summary>
        /// Searches the page in two passes. The first needs equal left, top, width, height,
        /// rectangle type and range start and end. The second drops the range test, so a rectangle
        /// whose range moved after edits, say from 120–121 to 130–131, still matches if its
        /// geometry and type are unchanged. Comparisons use exact float equality.
        /// </summary>
        protected void refreshRectangle()
        {
            Microsoft.Office.Interop.Word.Page page = null;
            try
            {
                // The page is taken from the first pane of the converter's window by this object's
                // page number; an out-of-range index ends up in the empty catch.
                page = WordConverter.WWin.Panes[1].Pages[this.PageNumber];
                int rectCount = page.Rectangles.Count;
                // we should deliver correctly mapped rectangles in case of movements i.e. look for the view range of the rectangle
                for (int i = 1; i <= rectCount; i++)
                {
                    Microsoft.Office.Interop.Word.Rectangle rect = page.Rectangles[i];
                    if (!MSWordUtility.IsValidRect(rect))
                        continue;
                    if (rect.Left == this.rectLeft && rect.Top == this.rectTop &&
                        rect.Height == this.rectHeight && this.rectWidth == rect.Width &&
                        rect.GetRectangleType() == this.rectType && this.rectRangeStart == rect.Range.Start && rect.Range.End == this.rectRangeEnd)
                    {
                        _rectangle = rect;
                        return;
                    }
                }
                // The count is read again before the looser second pass.
                rectCount = page.Rectangles.Count;
                for (int i = 1; i <= rectCount; i++)
                {
                    Microsoft.Office.Interop.Word.Rectangle rect = page.Rectangles[i];
                    if (!MSWordUtility.IsValidRect(rect))
                        continue;
                    if (rect.Left == this.rectLeft && rect.Top == this.rectTop &&
                        rect.Height == this.rectHeight && this.rectWidth == rect.Width && rect.GetRectangleType() == this.rectType)
                    {
                        _rectangle = rect;
                        return;
                    }
                }
            }
            catch
            {
            }
            // Reached when neither pass matched or any call above threw, so callers of Rectangle
            // must handle null.
            _rectangle = null;
        }

        public override BoundingBox BoundingBox
        {
            get { return _boundingBox; }
        }

        public BoundingPolygon BoundingPolygon
        {
            get { return _boundingPolygon; }
        }

        public override int Start
        {
            get { return _start; }
        }

        public override int End
        {
            get { return _end; }
        }

        /// <summary>
        /// Builds the figure node and any link nodes for the held shape. Every return statement
        /// yields true, including the early exits for no shape and for text boxes.
        /// </summary>
        public bool Tag()
        {
            object missing = System.Type.Missing;            
            int pageNo;
            string alternateText = string.Empty;
            if (_shape == null && _inlineShape == null)
                return true;

            String uniqueID = UniqueId;
            // Floating text boxes are not tagged as figures here.
            if (_shape != null && _shape.Type == Microsoft.Office.Core.MsoShapeType.msoTextBox)
                return true;

            // A "yes" formula meta attribute on whichever shape is held switches the element name
            // from Figure to Formula.
            bool isFormula = _shape != null ? _shape.GetMetaAtt(enMetaTags.TAG_FORMULA) == "yes" : (_inlineShape != null ? _inlineShape.GetMetaAtt(enMetaTags.TAG_FORMULA) == "yes" : false);
            XmlNode parNode = _tagsDoc.CreateNode(XmlNodeType.Element, isFormula ? "Formula" : "Figure", "");
            if(_inlineShape != null || (_shape != null && _shape.Type != MsoShapeType.msoTextBox))
            {
                if (_shape != null)
                {
                    // The encoded alternative text is kept in alternateText, which the hyperlink
                    // loops below reuse.
                    alternateText = XMLUtilities.Encode(_shape.AlternativeText);
                    parNode.SetXMLAttributeValue(enMetaTags.TAG_ALTERNATE_TEXT, alternateText);
                    parNode.SetXMLAttributeValue(enMetaTags.TAG_CAPTION, _shape.GetMetaAtt(enMetaTags.TAG_CAPTION));                                        
                    string shapeText = string.Empty;
                    // Reading TextFrame can throw for shapes without one; TextFrame2 is then
                    // tried, and if both fail shapeText stays empty and no content attribute is
                    // written.
                    try
                    {
                        if (_shape.TextFrame != null && _shape.TextFrame.HasText != 0)
                            shapeText = _shape.TextFrame.TextRange.Text;
                    }
                    catch
                    {
                        try{
                            if (_shape.TextFrame2 != null && (int)_shape.TextFrame2.HasText != 0)
                                shapeText = _shape.TextFrame2.TextRange.Text;
                        }catch{}
                    }
                    // Single quotes in the shape text are turned into double quotes before
                    // storing.
                    if (!StringUtility.IsStringEmpty(shapeText))
                        parNode.SetXMLAttributeValue(enMetaTags.TAG_CONTENT, shapeText.Replace("'", "\""));
                }
                else {
                    alternateText = XMLUtilities.Encode(_inlineShape.AlternativeText);
                    parNode.SetXMLAttributeValue(enMetaTags.TAG_ALTERNATE_TEXT, alternateText);
                    parNode.SetXMLAttributeValue(enMetaTags.TAG_CAPTION, _inlineShape.GetMetaAtt(enMetaTags.TAG_CAPTION)); 
                            
                }
            }
            else
                parNode.SetXMLAttributeValue(enMetaTags.TAG_ORIGINAL_LAYER, (Layer + 1).ToString() );

            parNode.SetXMLAttributeValue(enMetaTags.TAG_STORY_TYPE, "figure");
            pageNo = CurrentPageNo;
            // The polygon was built from the same box, so both paths trace the rectangle's four
            // corners.
            parNode.SetXMLAttributeValue(enMetaTags.TAG_X_PATH, this._boundingPolygon.XPath());
            parNode.SetXMLAttributeValue(enMetaTags.TAG_Y_PATH, this._boundingPolygon.YPath());

            parNode.SetXMLAttributeValue(enMetaTags.TAG_ID, uniqueID);
            parNode.SetXMLAttributeValue(enMetaTags.TAG_PAGE_NUMBER, pageNo.ToString());
            // Going through the Rectangle property may trigger a refresh. The resulting id is
            // reused as the story identifier of every Link and hyperlink node made below.
            string shapeID = MSWordUtility.BuildStoryHashID(pageNo, this.Rectangle, this._rectRange);
            parNode.SetXMLAttributeValue(enMetaTags.TAG_STORY_HASH_IDENTIFIER, shapeID);
            parNode.SetXMLAttributeValue(enMetaTags.TAG_SOFT_PAGE_BREAK, "0");

            parNode.SetXMLAttributeValue(enMetaTags.TAG_LEFT, this.BoundingBox.Left.ToString());                                    
            parNode.SetXMLAttributeValue(enMetaTags.TAG_RIGHT, this.BoundingBox.Right.ToString());                                                
            parNode.SetXMLAttributeValue(enMetaTags.TAG_TOP, this.BoundingBox.Top.ToString());                        
            parNode.SetXMLAttributeValue(enMetaTags.TAG_BOTTOM, this.BoundingBox.Bottom.ToString());                                                

            parNode.SetXMLAttributeValue(enMetaTags.TAG_PRINT_ORDER, this.PrintOrder.ToString());
            // The text-box flag comes from the shape type or from a "yes" meta attribute on either
            // shape.
            if ((_shape != null && _shape.Type == MsoShapeType.msoTextBox) ||
                _shape.GetMetaAtt(enMetaTags.TAG_IS_TEXT_BOX) == "yes" || _inlineShape.GetMetaAtt(enMetaTags.TAG_IS_TEXT_BOX) == "yes")
            {
                parNode.SetXMLAttributeValue(enMetaTags.TAG_IS_TEXT_BOX, "yes");
            }

            // by default we don't know anything about the figure type, it can he inline positioned or block figure
            if (_shape.GetMetaAtt(enMetaTags.TAG_IS_INLINE) == null)
            {
                // With no inline meta attribute, a shape anchored outside any table is a Block
                // figure; otherwise the class is Inline.
                if (_shape != null && _shape.Anchor.Tables.Count == 0 )
                    parNode.SetXMLAttributeValue(enMetaTags.TAG_CLASS_TYPE, "Block");
                else
                    parNode.SetXMLAttributeValue(enMetaTags.TAG_CLASS_TYPE, "Inline");
            }
            else
                parNode.SetXMLAttributeValue(enMetaTags.TAG_CLASS_TYPE, _shape.GetMetaAtt(enMetaTags.TAG_IS_INLINE) == "yes" ? "Inline" : "Block");

            parNode.SetXMLAttributeValue(enMetaTags.TAG_START, this.Start.ToString());
            parNode.SetXMLAttributeValue(enMetaTags.TAG_END, this.End.ToString());
            parNode.SetXMLAttributeValue(enMetaTags.TAG_INSERTED, "yes");

            // AddDataNode receives no explicit parent here, unlike CreateLink, which passes the
            // current structure node.
            this.AddDataNode(parNode, null, false);
            // This method never sets the relative order attribute, so the value parsed here comes
            // from the node after AddDataNode; float.Parse uses the current culture.
            this.DataElementOrderOfFigure = float.Parse(parNode.GetXMLAttributeValue(enMetaTags.TAG_MAP_RELATIVE_ORDER));                            

            if (_shape != null)
            {
                // Hyperlinks on the shape's anchor range are treated as links pointing at the
                // figure.
                Word.Hyperlinks hyperlinks = _shape.Anchor.Hyperlinks;
                // only one hyperlink might refer to the figure, which is wrong from the semantic point of view, but it is occuring very often
                if (hyperlinks.Count > 0)
                {
                    // treat these hyperlinks as placeholders and remove them from the print layout:
                    String startValue = parNode.GetXMLAttributeValue(enMetaTags.TAG_START);
                    String endValue = parNode.GetXMLAttributeValue(enMetaTags.TAG_END);
                    // Once any anchor hyperlink exists, the figure itself is flagged as a text box
                    // and a pagination link span.
                    parNode.SetXMLAttributeValue(enMetaTags.TAG_IS_TEXT_BOX, "yes" );
                    parNode.SetXMLAttributeValue(enMetaTags.TAG_IS_LINK_SPAN, "Pagination" );
                    parNode.SetXMLAttributeValue(enMetaTags.TAG_IS_INSIDE_LINK, "");
                    for (IEnumerator it = hyperlinks.GetEnumerator(); it.MoveNext(); )
                    {
                        Word.Hyperlink hyperlink = it.Current as Word.Hyperlink;
                        if (hyperlink == null)
                            continue;
                        // If the figure had no alternative text, the first hyperlink carrying one
                        // supplies it, and that value is then written to every later hyperlink.
                        if (string.IsNullOrWhiteSpace(alternateText))
                            alternateText = hyperlink.GetMetaAtt(enMetaTags.TAG_ALTERNATE_TEXT);
                        hyperlink.SetMetaAtt( enMetaTags.TAG_ALTERNATE_TEXT, XMLUtilities.Encode( alternateText ) );                        
                        // Each anchor hyperlink gets a Link node with the figure's start and end.
                        CreateLink(pageNo, shapeID, startValue, endValue, hyperlink);
                    }
                }
                try
                {
                    // Shapes without a text frame raise a COMException here, which skips nested
                    // hyperlinks entirely.
                    Word.Hyperlinks nestedHyperlinks = this._shape.TextFrame.TextRange.Hyperlinks;
                    // Only auto shapes have the hyperlinks inside their text split into separate
                    // hyperlink nodes.
                    if (_shape.Type == Office.MsoShapeType.msoAutoShape && nestedHyperlinks.Count > 0)
                    {
                        //split and generate
                        for (IEnumerator it = nestedHyperlinks.GetEnumerator(); it.MoveNext(); )
                        {
                            Word.Hyperlink hyperlink = it.Current as Word.Hyperlink;
                            if (hyperlink == null)
                                continue;
                            XmlNode hyperlinkNode = null;
                            hyperlinkNode = CreateHyperlinkNode(hyperlink, BoundingBox, pageNo);
                            // Nested hyperlinks get -1 for start and end instead of the figure's
                            // range, and no Link data node is created for them.
                            hyperlinkNode.SetXMLAttributeValue(enMetaTags.TAG_START, "-1");
                            hyperlinkNode.SetXMLAttributeValue(enMetaTags.TAG_END, "-1");
                            hyperlinkNode.SetXMLAttributeValue(enMetaTags.TAG_STORY_HASH_IDENTIFIER, shapeID );
                            // Each nested hyperlink node receives its own fresh unique id.
                            hyperlinkNode.SetXMLAttributeValue(enMetaTags.TAG_ID, Taggable.UniqueId);
                            hyperlinkNode.SetXMLAttributeValue(enMetaTags.TAG_STORY_HASH_IDENTIFIER, shapeID );
                            hyperlinksNode.AppendChild(hyperlinkNode);
                        }                        
                    }
                }
                catch (COMException) { }
            }
            else
            {
                // Inline pictures take their hyperlinks from the picture's own range.
                int hyperlinkCount = _inlineShape.Range.Hyperlinks.Count;
                if (hyperlinkCount > 0)
                {
                    // treat these hyperlinks as placeholders and remove them from the print layout:                                        
                    parNode.SetXMLAttributeValue(enMetaTags.TAG_IS_TEXT_BOX, "yes" );
                    parNode.SetXMLAttributeValue(enMetaTags.TAG_IS_LINK_SPAN, "Pagination" );
                    parNode.SetXMLAttributeValue(enMetaTags.TAG_IS_INSIDE_LINK, "");
                    for (IEnumerator it =_inlineShape.Range.Hyperlinks.GetEnumerator(); it.MoveNext(); )
                    {
                        Word.Hyperlink hyperlink = it.Current as Word.Hyperlink;
                        if (hyperlink == null)
                            continue;
                        // Hyperlinks with no address are skipped in this branch only.
                        if (hyperlink.Address == null)
                            continue;
                        // Here alternateText is already encoded and is not replaced from the
                        // hyperlink's own meta attribute.
                        hyperlink.SetMetaAtt( enMetaTags.TAG_ALTERNATE_TEXT, alternateText );
                        CreateLink(pageNo, shapeID, this.Start.ToString(), this.End.ToString(), hyperlink);
                    }                    
                }
            }

            return true;
        }
        #endregion

        /// <summary>
        /// The storyType parameter receives the story hash id from Tag. It emits a Link data node
        /// with a fresh id, a single space as content and "Link" as the substituted value. It then
        /// appends a hyperlink node with another fresh id whose parent id points back to that Link
        /// node.
        /// </summary>
        private void CreateLink(int pageNumber, string storyType, string start, string end, Word.Hyperlink hyperlink)
        {
            // Callers set this meta attribute on the hyperlink just before calling, so it holds
            // the figure's alternative text or the hyperlink's own.
            string hyperlinkAlternateText = hyperlink.GetMetaAtt(enMetaTags.TAG_ALTERNATE_TEXT);
            string tagID = Taggable.UniqueId;

            XmlNode linkNode = _tagsDoc.CreateNodeWithAttributes("Link", "", new Dictionary<enMetaTags, object>()
                {
                    {enMetaTags.TAG_ID, tagID },
                    {enMetaTags.TAG_PAGE_NUMBER, pageNumber},
                    {enMetaTags.TAG_START, start},
                    {enMetaTags.TAG_END, end},
                    {enMetaTags.TAG_STORY_HASH_IDENTIFIER,storyType},
                    {enMetaTags.TAG_ORIGINAL_LAYER, Layer},
                    {enMetaTags.TAG_STORY_TYPE, "text" },                    
                    {enMetaTags.TAG_PRINT_ORDER, PrintOrder },                                                            
                    {enMetaTags.TAG_ALTERNATE_TEXT, XMLUtilities.Encode(hyperlinkAlternateText) },
                    {enMetaTags.TAG_SUBSTITUTED_VALUE, "Link"},
                    {enMetaTags.TAG_CONTENT, " " }
                }
            );
            // The Link node goes under the current structure node, not beside the figure node.
            AddDataNode(linkNode, CurrentStrcturNode, false);

            XmlNode hyperlinkNode = null;

            // The hyperlink node uses this rectangle's box as its position, whatever the
            // hyperlink's own extent is.
            hyperlinkNode = CreateHyperlinkNode(hyperlink, BoundingBox, pageNumber);
            hyperlinkNode.SetXMLAttributeValue(enMetaTags.TAG_START, start);
            hyperlinkNode.SetXMLAttributeValue(enMetaTags.TAG_END, end);
            hyperlinkNode.SetXMLAttributeValue(enMetaTags.TAG_ID, Taggable.UniqueId );
            hyperlinkNode.SetXMLAttributeValue(enMetaTags.TAG_STORY_HASH_IDENTIFIER, storyType );
            // The parent id ties this hyperlink node to the Link data node created above.
            hyperlinkNode.SetXMLAttributeValue(enMetaTags.TAG_PARENT_ID, tagID );
            hyperlinkNode.SetXMLAttributeValue(enMetaTags.TAG_STORY_HASH_IDENTIFIER, storyType );
            hyperlinksNode.AppendChild(hyperlinkNode);
        }        
    }
}
