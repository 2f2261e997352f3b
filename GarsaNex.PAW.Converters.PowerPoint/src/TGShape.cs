/*
 * Turns one PowerPoint shape into entries in the tag XML. For a shape placed directly on a slide,
 * the ID, order, bookmark flag, PDF tag and alt text come from a lazily built PPUtility.ShapeInfo.
 * For a nested shape, most of these values are taken from the parent, so it follows the settings
 * of its enclosing shape. Tag writes structure, data and link nodes itself for hyperlinks and
 * top-level groups. Any other shape goes to a field, figure, text-frame or table generator.
 * Bounding boxes are cached and offset by the nearest ancestor TGShape's box, which is computed
 * first.
 */
using System;
using System.Text.RegularExpressions;
using System.Xml;
using Microsoft.Office.Interop.PowerPoint;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.Converters.PowerPoint;
using Exception = System.Exception;
using Font = Microsoft.Office.Interop.PowerPoint.Font;
using Shape = Microsoft.Office.Interop.PowerPoint.Shape;

namespace GarsaNex.PAW.Converters.PowerPoint
{
    /// <summary>
    /// Tag generator for one interop shape, created with its parent Taggable so that inherited
    /// values can be looked up the chain.
    /// </summary>
    internal class TGShape : Taggable, ITagGenerator
    {
        /// <summary>
        /// The wrapped interop shape, set only by the constructor; ParentShape returns it.
        /// </summary>
        private Shape _shape;
        /// <summary>
        /// Cached ShapeID; null means it has not been computed yet.
        /// </summary>
        private string id;
        /// <summary>
        /// Built on first read of ShapeInfo from this shape alone, even for nested shapes, whose
        /// inherited properties bypass it.
        /// </summary>
        private PPUtility.ShapeInfo shapeInfo;
        /// <summary>
        /// Cached bounding box; it stays fixed once built, so later moves of the shape are not
        /// seen.
        /// </summary>
        private BoundingBox _bb;
        public override string ShapeID
        {
            get
            {
                // The ID is computed once. GetShapeID receives this shape plus the top-level
                // shape, which is the shape itself for a direct slide child and otherwise the
                // parent's ParentShape.
                if (id == null)
                {
                    //3 ways to find groupsjape: if it is first level group, second level group etc.
                    if (Parent is TGSlide)
                    {
                        id = PPUtility.GetShapeID(ParentSlide, _shape, _shape);
                    }
                    else
                    {
                        id = PPUtility.GetShapeID(ParentSlide, _shape, Parent.ParentShape);
                    }
                }
                return id;
            }
        }
        /// <summary>
        /// The top-level shape: this shape when it sits on a slide, else whatever the parent
        /// reports as its shape.
        /// </summary>
        public override Shape
          GrandParentShape
        {
            get
            {
                if (Parent is TGSlide)
                {
                    return _shape;
                }
                return Parent.ParentShape;
            }
        }
        private float _shiftX = float.NaN;
        private float _shiftY = float.NaN;
        /// <summary>
        /// Ignores pos and always returns the shape's own left edge.
        /// </summary>
        public override float
          GetNearestLeftElemetEndPostionTo(float pos)
        {
            return _shape.Left;
        }
        /// <summary>
        /// Nested shapes reuse the parent's order, so their nodes sort next to those of the
        /// enclosing shape in the data tree.
        /// </summary>
        public override int Order
        {
            get
            {
                if (Parent is TGSlide)
                {
                    return ShapeInfo.Order;
                }
                return Parent.Order;
            }
        }
        public override float Rotation
        {
            get
            {
                // Reading Rotation through interop can throw for some shapes; any failure is
                // treated as no rotation.
                try
                {
                    return _shape.Rotation;
                }
                catch
                {
                    return 0;
                }
            }
        }

        public
          PPUtility.ShapeInfo ShapeInfo
        {
            get
            {
                // Built on first use and then reused, so edits made to it in Tag (PDFTag,
                // AlternativeText, Artifact) are seen by later reads.
                if (shapeInfo == null)
                {
                    shapeInfo = new PPUtility.ShapeInfo(ParentSlide, _shape, _shape, null, null, -1);
                }
                return shapeInfo;
            }
        }
        public override bool IsBookmark
        {
            get
            {
                if (Parent is TGSlide)
                {
                    return ShapeInfo.IsBookMark;
                }
                return Parent.IsBookmark;
            }
        }
        public override string PDFTag
        {
            get
            {
                if (Parent is TGSlide)
                {
                    // An empty tag on a top-level shape defaults to a paragraph "P".
                    if (ShapeInfo.PDFTag == "")
                    {
                        return "P";
                    }
                    return ShapeInfo.PDFTag;
                }
                return Parent.PDFTag;
            }
        }
        public override float ShiftX
        {
            get
            {
                // NaN marks "not computed", so a real offset of 0 is still cached after the first
                // read.
                if (float.IsNaN(_shiftX))
                {
                    // Shapes on a slide, and a table cell's shape, already have slide coordinates;
                    // nested shapes are offset by the bounding box of the nearest ancestor TGShape.
                    if (Parent is TGSlide || Parent is TGTable)
                    {
                        _shiftX = 0;
                    }
                    else
                    {
                        Taggable parent = this.Parent;
                        // Climbs past any non-shape generators between this shape and the nearest
                        // enclosing TGShape.
                        while (!(parent is TGShape))
                        {
                            parent = parent.Parent;
                        }
                        // Example: if the enclosing shape's box has Left 100, the shift is 100,
                        // and a child with Left 20 gets a box Left of 120.
                        _shiftX = parent.BoundingBox.Left;
                    }
                }
                return _shiftX;
            }
        }
        public override float ShiftY
        {
            get
            {
                if (float.IsNaN(_shiftY))
                {
                    if (Parent is TGSlide || Parent is TGTable)
                    {
                        _shiftY = 0;
                    }
                    else
                    {
                        Taggable parent = this.Parent;
                        while (!(parent is TGShape))
                        {
                            parent = parent.Parent;
                        }
                        _shiftY = parent.BoundingBox.Top;
                    }
                }
                return _shiftY;
            }
        }
        public override BoundingBox BoundingBox
        {
            get
            {
                if (_bb == null)
                {
                    // Zero or negative sizes become 1, so a flat line with Height 0 still gets a
                    // box 1 point tall.
                    float width = _shape.Width > 0 ? _shape.Width : 1;
                    float height = _shape.Height > 0 ? _shape.Height : 1;
                    float left = _shape.Left;
                    float top = _shape.Top;

                    // Reading ShiftX and ShiftY here may first build the ancestor's BoundingBox,
                    // so boxes are resolved from the top of the tree down.
                    _bb = new BoundingBox(this.ShiftX + left, this.ShiftY + top,
                          width, height, true);
                }
                return _bb;
            }
        }
        public override string ObjectID
        {
            get { return ShapeID; }
        }
        public override string AltText
        {
            get
            {
                // Only top-level shapes report alt text; nested shapes return null, and Tag then
                // writes a null Alt for them.
                if (!(Parent is TGSlide)) return null;
                return _shape.AlternativeText;
            }
        }
        public override string ActualText
        {
            get
            {
                if (!(Parent is TGSlide)) return null;
                return ShapeInfo.ActualText;
            }
        }
        public override Shape ParentShape
        {
            get { return _shape; }
        }
        public override bool Artifact
        {
            get
            {
                // Nested shapes are never artifacts on their own; only the top-level shape's flag
                // counts.
                if (!(Parent is TGSlide)) return false;
                return ShapeInfo.Artifact;
            }
        }
        public override string Language
        {
            get { return ShapeInfo.Language; }
        }
        public override string Lang
        {
            get { return ShapeInfo.Lang; }
        }

        /// <summary>
        /// True when any action setting is an external hyperlink or a
        /// first/last/next/previous-slide jump. The value is not cached, so each read walks
        /// ActionSettings again.
        /// </summary>
        public bool IsHyperlink
        {
            get
            {
                try
                {
                    // Any exception while reading the action settings makes the shape count as not
                    // a hyperlink.
                    foreach (ActionSetting setting in _shape.ActionSettings)
                    {
                        if (setting.Action == PpActionType.ppActionHyperlink || setting.Action == PpActionType.ppActionFirstSlide ||
                            setting.Action == PpActionType.ppActionLastSlide || setting.Action == PpActionType.ppActionNextSlide || setting.Action == PpActionType.ppActionPreviousSlide)
                        {
                            return true;
                        }
                    }
                }
                catch (Exception)
                {
                    //any error
                }
                return false;
            }

        }

        public override bool IsFormula
        {
            get
            {
                return ShapeInfo.IsFormula;
            }
        }

        /// <summary>
        /// Stores the shape only; every derived value is computed lazily on first use.
        /// </summary>
        public TGShape(Taggable parent, Shape shape)
          : base(parent)
        {
            _shape = shape;
        }

        public override bool Tag()
        {
            // Replaces the font name of the whole text range with FontsUtility's substitute. This
            // changes the presentation's shape before any tagging.
            if (_shape.HasTextFrame == Microsoft.Office.Core.MsoTriState.msoTrue && _shape.TextFrame.HasText == Microsoft.Office.Core.MsoTriState.msoTrue)
            {
                var font = _shape.TextFrame.TextRange.Font;

                _shape.TextFrame.TextRange.Font.Name = FontsUtility.GetSafeFontName(font.Name);
            }
            // Hyperlinks and top-level groups are tagged here, and this branch always returns
            // true. All other shapes fall through to the specialised generators below.
            if (this.IsHyperlink || (Parent is TGSlide && ShapeInfo.IsGroup))  // if Hyperlik or Group
            {
                int cur = this.Cursor;
                // Cursor range: for a non-group shape with text it spans the text length,
                // otherwise one position. Example: Cursor 10 with 5 characters gives 10..15, and a
                // group at Cursor 10 gives 10..11.
                int curE = this.Cursor + (!ShapeInfo.IsGroup && _shape.HasTextFrame == Microsoft.Office.Core.MsoTriState.msoTrue && _shape.TextFrame2.HasText == Microsoft.Office.Core.MsoTriState.msoTrue ? _shape.TextFrame2.TextRange.Length : 1);

                // The structure node is named "artifact" only for a non-hyperlink artifact; an
                // artifact hyperlink still gets "P" so its link remains reachable.
                XmlNode node = _tagsDoc.CreateNode(XmlNodeType.Element, (this.PDFTag == "[Artifact]" && !IsHyperlink) ? "artifact" : "P", "");
                node.SetXMLAttributeValue(enMetaTags.ElementType, Taggable.UniqueId);
                node.SetXMLAttributeValue(enMetaTags.Page, this.PageNumber.ToString());
                node.SetXMLAttributeValue(enMetaTags.ObjectID, this.ObjectID);
                node.SetXMLAttributeValue(enMetaTags.ActualTextIsProper, "1");
                node.SetXMLAttributeValue(enMetaTags.ActualTextType, "any");
                if ((this.PDFTag == "[Artifact]") && !(IsHyperlink))
                {
                    node.SetXMLAttributeValue(enMetaTags.Artifact, "yes");
                }
                node.SetXMLAttributeValue(enMetaTags.CursorStart, cur.ToString());
                node.SetXMLAttributeValue(enMetaTags.CursorEnd, curE.ToString());

                node.SetXMLAttributeValue(enMetaTags.Left, this.BoundingBox.Left.ToString());
                node.SetXMLAttributeValue(enMetaTags.Top, this.BoundingBox.Top.ToString());
                node.SetXMLAttributeValue(enMetaTags.Right, this.BoundingBox.Right.ToString());
                node.SetXMLAttributeValue(enMetaTags.Bottom, this.BoundingBox.Bottom.ToString());

                // Shapes that PPUtility reports as containing white get fixed fill and stroke
                // colours on the structure node.
                if (PPUtility.CheckShapeContainsWhiteColor(ShapeInfo.shape))
                {
                    string colorValue = "184DBA";
                    node.SetXMLAttributeValue(enMetaTags.FillColor, colorValue);
                    node.SetXMLAttributeValue(enMetaTags.StrokeColor, "000000");
                }
                this.AddStructureNode(node);

                // A non-hyperlink artifact needs only the structure node.
                if (this.PDFTag == "[Artifact]" && !IsHyperlink)
                {
                    return true;
                }
                // An artifact hyperlink skips the data node but still continues to the link nodes
                // below.
                if (this.PDFTag != "[Artifact]")
                {
                    // The data node gets its own fresh UniqueId, separate from the structure
                    // node's.
                    string newElementId = Taggable.UniqueId;

                    node = _tagsDoc.CreateNode(XmlNodeType.Element, this.PDFTag, "");
                    node.SetXMLAttributeValue(enMetaTags.ElementType, newElementId);
                    node.SetXMLAttributeValue(enMetaTags.Page, this.PageNumber.ToString());
                    node.SetXMLAttributeValue(enMetaTags.ObjectID, this.ObjectID);
                    node.SetXMLAttributeValue(enMetaTags.CursorStart, cur.ToString());
                    node.SetXMLAttributeValue(enMetaTags.CursorEnd, curE.ToString());
                    node.SetXMLAttributeValue(enMetaTags.ActualTextIsProper, "1");
                    node.SetXMLAttributeValue(enMetaTags.ActualTextType, "any");

                    node.SetXMLAttributeValue(enMetaTags.ADA_OK_ACCESSIBLE, "yes");
                    if ((Lang != null) && (Lang != ""))
                    {
                        node.SetXMLAttributeValue(enMetaTags.Language, this.Lang);
                    }
                    node.SetXMLAttributeValue(enMetaTags.CoordsXPath, this.BoundingBox.XPath());
                    node.SetXMLAttributeValue(enMetaTags.CoordsYPath, this.BoundingBox.YPath());

                    // && binds tighter than ||. The node is an artifact if the flag is set, or if
                    // both ActualText and AlternativeText are blank.
                    if (this.Artifact || string.IsNullOrWhiteSpace(ShapeInfo.ActualText) && string.IsNullOrWhiteSpace(ShapeInfo.AlternativeText))
                    {
                        node.SetXMLAttributeValue(enMetaTags.Artifact, "yes");
                    }
                    else
                    {
                        node.SetXMLAttributeValue(enMetaTags.Alt, this.AltText);
                        node.SetXMLAttributeValue(enMetaTags.AltDescription, this.AltText);
                        if (!string.IsNullOrWhiteSpace(ShapeInfo.ActualText))
                        {
                            node.SetXMLAttributeValue(enMetaTags.ActualText, this.ActualText);
                        }
                    }
                    node.SetXMLAttributeValue(enMetaTags.Left, this.BoundingBox.Left.ToString());
                    node.SetXMLAttributeValue(enMetaTags.Top, this.BoundingBox.Top.ToString());
                    node.SetXMLAttributeValue(enMetaTags.Right, this.BoundingBox.Right.ToString());
                    node.SetXMLAttributeValue(enMetaTags.Bottom, this.BoundingBox.Bottom.ToString());
                    node.SetXMLAttributeValue(enMetaTags.PlacementType, "Block");
                    node.SetXMLAttributeValue(enMetaTags.Rotation, Rotation.ToString());
                    // The rotation centre comes from the shape's own Left/Top and size without
                    // ShiftX/ShiftY, unlike the box. Example: Left 100 and Width 50 give X 125.
                    node.SetXMLAttributeValue(enMetaTags.RotationCenterX, (ParentShape.Left + ParentShape.Width / 2).ToString());
                    node.SetXMLAttributeValue(enMetaTags.RotationCenterY, (ParentShape.Top + ParentShape.Height / 2).ToString());
                    if (IsHyperlink)
                    {
                        node.SetXMLAttributeValue(enMetaTags.HyperlinkElement, "yes");
                    }
                    //Add node to the tag tree 
                    Taggable.DataNode.AppendChild(node, Order);
                }

                //add hyperlinks if exist
                if (this.IsHyperlink)
                {
                    // Uses the same action filter as IsHyperlink. Each matching setting with a
                    // non-null Hyperlink yields one Link node in hyperlinksNode and a copy in the
                    // data tree.
                    foreach (ActionSetting setting in _shape.ActionSettings)
                    {
                        if (setting.Action == PpActionType.ppActionHyperlink || setting.Action == PpActionType.ppActionFirstSlide ||
                            setting.Action == PpActionType.ppActionLastSlide || setting.Action == PpActionType.ppActionNextSlide || setting.Action == PpActionType.ppActionPreviousSlide)
                        {
                            Microsoft.Office.Interop.PowerPoint.Hyperlink h = setting.Hyperlink;
                            if (h != null)
                            {
                                // HyperLinkInfo is used here only to supply the link's alt
                                // description.
                                HyperLinkInfo hInfo = new HyperLinkInfo(h, this.ParentSlide, ParentShape, null, false);
                                string newElementId = Taggable.UniqueId;
                                var link = this.CreateHyperlinkNode(h, this.BoundingBox, this.CurrentPageNo, newElementId, hInfo.AltText);

                                // Slide-jump actions, and hyperlinks with an empty address, get an
                                // internal page destination. External addresses keep the URI set
                                // by CreateHyperlinkNode.
                                if ((setting.Action != PpActionType.ppActionHyperlink) || ((setting.Hyperlink.Address ?? "") == ""))
                                {
                                    int destPageNo = 0;
                                    switch (setting.Action)
                                    {
                                        case PpActionType.ppActionFirstSlide: destPageNo = 1; break;
                                        case PpActionType.ppActionLastSlide: destPageNo = this.PageCount; break;
                                        // Next and previous are clamped to the document. Example:
                                        // on page 5 of 5, Next gives 5; on page 1, Previous gives
                                        // 1.
                                        case PpActionType.ppActionNextSlide: destPageNo = this.CurrentPageNo < this.PageCount ? this.CurrentPageNo + 1 : this.PageCount; break;
                                        case PpActionType.ppActionPreviousSlide: destPageNo = this.CurrentPageNo > 1 ? this.CurrentPageNo - 1 : 1; break;
                                        case PpActionType.ppActionHyperlink:
                                            {
                                                try
                                                {
                                                    // Takes the page of the slide index in the second
                                                    // comma-separated part of the sub-address. When
                                                    // parsing fails the page stays 0, giving "_Page0".
                                                    destPageNo = PageOf(Int32.Parse(setting.Hyperlink.SubAddress.Split(',')[1]));
                                                }
                                                catch
                                                {
                                                }
                                            }
                                            break;
                                    }
                                    // Each destination page gets a single bookmark. The XPath
                                    // searches the whole document for a matching name attribute,
                                    // so later links to the same page reuse it.
                                    string destBookmark = "_Page" + destPageNo.ToString();
                                    if (Taggable.BookmarksNode.SelectSingleNode("//*[@name='" + destBookmark + "']") == null)
                                    {
                                        XmlNode bookmarkNode = _tagsDoc.CreateNode(XmlNodeType.Element, "bookmark", "");
                                        bookmarkNode.SetXMLAttributeValue(enMetaTags.Name, destBookmark);
                                        bookmarkNode.SetXMLAttributeValue(enMetaTags.CursorStart, "1");
                                        bookmarkNode.SetXMLAttributeValue(enMetaTags.CursorEnd, "2");
                                        bookmarkNode.SetXMLAttributeValue(enMetaTags.Text, "");
                                        bookmarkNode.SetXMLAttributeValue(enMetaTags.Page, destPageNo.ToString());

                                        bookmarkNode.SetXMLAttributeValue(enMetaTags.Left, "50");
                                        bookmarkNode.SetXMLAttributeValue(enMetaTags.Top, "50");
                                        bookmarkNode.SetXMLAttributeValue(enMetaTags.Right, "100");
                                        bookmarkNode.SetXMLAttributeValue(enMetaTags.Bottom, "200");

                                        bookmarkNode.SetXMLAttributeValue(enMetaTags.ElementType, Taggable.UniqueId);

                                        Taggable.BookmarksNode.AppendChild(bookmarkNode);
                                    }
                                    // Replaces the empty destination written by
                                    // CreateHyperlinkNode.
                                    link.SetXMLAttributeValue(enMetaTags.Destination, "_Page" + destPageNo.ToString());
                                }
                                // The link shares the shape's cursor range and object ID so it can
                                // be matched with the shape's nodes.
                                link.SetXMLAttributeValue(enMetaTags.CursorStart, cur.ToString());
                                link.SetXMLAttributeValue(enMetaTags.CursorEnd, curE.ToString());
                                link.SetXMLAttributeValue(enMetaTags.ObjectID, this.ObjectID);
                                link.SetXMLAttributeValue(enMetaTags.Action, setting.Action.ToString());
                                Taggable.hyperlinksNode.AppendChild(link);


                                // A shallow clone copies the attributes without children. The
                                // clone gets coordinate paths and accessibility attributes and
                                // goes into the data tree at the shape's order, while the original
                                // stays under hyperlinksNode.
                                XmlNode linkTagNode = link.CloneNode(false);
                                linkTagNode.SetXMLAttributeValue(enMetaTags.CoordsXPath, this.BoundingBox.XPath());
                                linkTagNode.SetXMLAttributeValue(enMetaTags.CoordsYPath, this.BoundingBox.YPath());
                                linkTagNode.SetXMLAttributeValue(enMetaTags.ADA_OK_ACCESSIBLE, "yes");
                                linkTagNode.SetXMLAttributeValue(enMetaTags.ActualTextType, "text");
                                linkTagNode.SetXMLAttributeValue(enMetaTags.ActualTextIsProper, "1");

                                Taggable.DataNode.AppendChild(linkTagNode, Order);
                            }
                        }
                    }
                }

                return true;
            }
            try
            {
                // Shapes whose name starts with "WordArt" become figures with their effect text as
                // alt text, or artifacts when that text is blank. Shapes without a TextEffect
                // throw here, and the exception is ignored.
                if ((bool)_shape.Name.StartsWith("WordArt")
                    && !ShapeInfo.Artifact)
                {
                    ShapeInfo.PDFTag = "Figure";
                    ShapeInfo.AlternativeText = _shape.TextEffect.Text;
                    ShapeInfo.Artifact = string.IsNullOrWhiteSpace(_shape.TextEffect.Text);
                }
            }
            catch { }
            // When this check passes, the effect text becomes alt text, and dt keeps the shape out
            // of the text-frame branch below.
            bool dt = PPUtility.CheckShapeContainsTextTextureColor(_shape, PDFTag);
            if (dt)
            {
                ShapeInfo.AlternativeText = _shape.TextEffect.Text;
                ShapeInfo.Artifact = string.IsNullOrWhiteSpace(_shape.TextEffect.Text);
            }
            // Form fields are checked first and fully handed to TGField.
            if (PPUtility.IsFormField(_shape))
            {
                TGField field = new TGField(this, _shape);
                return field.Tag();
            }
            if (PDFTag == "Formula")
            {
                TGFigure tgf = new TGFigure(this);
                return tgf.Tag();
            }
            // Text shapes go to TGTextFrame2 when GetWordArt returns something, else to
            // TGTextFrame. Figures and texture-coloured text (dt) are excluded here.
            if (_shape.HasTextFrame != Microsoft.Office.Core.MsoTriState.msoFalse && _shape.TextFrame.HasText == Microsoft.Office.Core.MsoTriState.msoTrue && PDFTag != "Figure" && !dt)
            {
                var ws = PPUtility.GetWordArt(_shape);
                if (ws != null)
                {
                    TGTextFrame2 tgt2 = new TGTextFrame2(this, _shape.TextFrame2);
                    return tgt2.Tag();
                }
                else
                {
                    TGTextFrame tgt = new TGTextFrame(this, _shape.TextFrame);
                    return tgt.Tag();
                }
            }
            else if (_shape.HasTable == Microsoft.Office.Core.MsoTriState.msoTrue)
            {
                // Tables are never tagged as figures; the tag is switched to "P" before TGTable
                // runs.
                if (PDFTag == "Figure")
                {
                    ShapeInfo.PDFTag = "P";
                }
                TGTable tgtd = new TGTable(this, _shape.Table);
                return tgtd.Tag();
            }
            else
            {
                try
                {
                    // Non-autoshapes, preset-styled autoshapes and autoshapes with alt text become
                    // figures. An autoshape with a mixed or non-preset style and no alt text gets
                    // no tag, and any exception here also ends at returning true.
                    if (_shape.Type != Microsoft.Office.Core.MsoShapeType.msoAutoShape || (_shape.ShapeStyle != Microsoft.Office.Core.MsoShapeStyleIndex.msoShapeStyleMixed && _shape.ShapeStyle != Microsoft.Office.Core.MsoShapeStyleIndex.msoShapeStyleNotAPreset
                      || _shape.Type == Microsoft.Office.Core.MsoShapeType.msoAutoShape && (!String.IsNullOrWhiteSpace(_shape.AlternativeText))))
                    {
                        TGFigure tgf = new TGFigure(this);
                        return tgf.Tag();
                    }
                }
                catch { }
                return true;
            }
        }
        /// Returns a link xml node for the given hyperlink of this shape
        private System.Xml.XmlNode CreateHyperlinkNode(Microsoft.Office.Interop.PowerPoint.Hyperlink hyperlink, BoundingBox box, int pageNo, string id, string altText)
        {
            System.Xml.XmlNode node = Taggable._tagsDoc.CreateElement("Link", "");
            node.SetXMLAttributeValue(enMetaTags.Page, pageNo.ToString());
            node.SetXMLAttributeValue(enMetaTags.Left, box.Left.ToString());
            node.SetXMLAttributeValue(enMetaTags.Top, box.Top.ToString());
            node.SetXMLAttributeValue(enMetaTags.Right, box.Right.ToString());
            node.SetXMLAttributeValue(enMetaTags.Bottom, box.Bottom.ToString());
            node.SetXMLAttributeValue(enMetaTags.AltDescription, altText);

            try
            {
                node.SetXMLAttributeValue(enMetaTags.ElementType, id);
                node.SetXMLAttributeValue(enMetaTags.Destination, "");
                // The value is discarded. Reading it inside this try makes an interop failure land
                // in the catch, which logs only access violations.
                _ = hyperlink.SubAddress;
            }
            catch (Exception e)
            {
                if (e is System.AccessViolationException) ErrorLogger.LogException(e);
            }
            try
            {
                string hyp = hyperlink.Address;
                if (!String.IsNullOrWhiteSpace(hyp) && !String.IsNullOrWhiteSpace(hyperlink.SubAddress))
                    hyp += "#" + hyperlink.SubAddress;
                node.SetXMLAttributeValue(enMetaTags.URI, XMLUtilities.Encode(hyp));
            }
            catch (Exception ex)
            {
                if (ex is System.AccessViolationException) ErrorLogger.LogException(ex);
                // If reading the address fails, the hyperlink's display text is written as the URI
                // instead.
                node.SetXMLAttributeValue(enMetaTags.URI, XMLUtilities.Encode(hyperlink.TextToDisplay));
            }
            return node;
        }
    }
}
