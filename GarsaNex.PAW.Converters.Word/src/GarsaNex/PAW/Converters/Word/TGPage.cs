/*
 * Turns one Word page into tagging output. It writes a Page metadata element holding the page
 * number, the page size and, when it differs from 16777215, the page background color. It then
 * walks the page's precomputed rectangles from WordConverter.PageRectsDictionary and passes each
 * one to a rectangle tagger. A first pass finds the top-most header rectangle, and a second pass
 * routes each rectangle to header, footer, text-frame, body-text or shape tagging. While a
 * rectangle is being tagged, child taggers read its index, COM rectangle and top through
 * overridden properties, and they draw increasing data-element orders from the page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Xml;

using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;

using GarsaNex.PAW.Common;

using log4net;

namespace GarsaNex.PAW.Converters.Word
{
    internal partial class TGPage : Taggable, ITagGenerator
    {
        #region Class Data members
        ILog log = LogManager.GetLogger(typeof(TGPage));
        private Microsoft.Office.Interop.Word.Page _page;
        private int _dataElementOrder = 0;
        private float _dataElementOrderOfFigure;
        /// <summary>
        /// Maps an "X,Y" position key to an anchor character position plus "Inline" or null. The
        /// table is static, so every page shares it, and each constructor with a non-null page
        /// clears it. It therefore only holds anchors collected since the latest page was
        /// constructed. A repeated key overwrites the earlier entry.
        /// </summary>
        internal static Dictionary<string, Tuple<int, string>> Anchors = new Dictionary<string, Tuple<int, string>>();
        /// <summary>
        /// One-based index of the rectangle currently being tagged. After the loop ends it keeps
        /// the last value.
        /// </summary>
        private int _rectIndex = 0;
        private Microsoft.Office.Interop.Word.Rectangle _rect;
        private int _pageNumber = -1;
        /// <summary>
        /// Top of the rectangle currently being tagged, exposed as MasterRectTop.
        /// </summary>
        private float currentRectTop = 0;
        #endregion
        #region Constructor

        public TGPage(Taggable parent, Microsoft.Office.Interop.Word.Page page, int pageNumber)
            : base(parent)
        {
            this._page = page;
            this._pageNumber = pageNumber;
            // With a null page the constructor stops here, leaving BoundingBox null, PrintOrder at
            // its default of 1 and Anchors uncleared.
            if (this._page == null) return;
            this._boundingBox = new BoundingBox((float)page.Left, (float)page.Top, (float)(page.Left + page.Width), (float)(page.Top + page.Height));
            this._printOrder = parent.PrintOrder;
            Anchors.Clear();
        }
        #endregion

        #region Properties

        public override float PageHeight
        {
            get
            {
                return this._page.Height;
            }
        }
        public Microsoft.Office.Interop.Word.Page Page
        {
            get
            {
                return _page;
            }
        }
        #endregion

        #region Tagging

        public bool Tag()
        {
            try
            {
                // Empties the Word document's undo list before this page is tagged.
                Document.UndoClear();
                XmlNode newnode = _tagsDoc.CreateNode(XmlNodeType.Element, "Page", "");

                // PageNumber returns the number given to the constructor, not a value read from
                // Word.
                newnode.SetXMLAttributeValue(enMetaTags.PageNo, PageNumber.ToString());

                float pageWidth = _page.Width;
                float pageHeight = _page.Height;
                // Page rectangle in the page's own coordinates. Rectangles that fall outside it
                // are skipped in the second pass.
                System.Drawing.Region pageRegion = new System.Drawing.Region((new RectangleF(_page.Left, _page.Top, pageWidth, pageHeight)));

                newnode.SetXMLAttributeValue(enMetaTags.PageWidthPoints, pageWidth.ToString());
                newnode.SetXMLAttributeValue(enMetaTags.PageHeightPoints, pageHeight.ToString());

                List<PageRectInfo> PageRectsList = new List<PageRectInfo>();
                // A page with no entry keeps an empty list. It still gets a Page node with no
                // background attribute, and Tag returns true without tagging anything.
                if (WordConverter.PageRectsDictionary.ContainsKey(this.PageNumber))
                {
                    PageRectsList = WordConverter.PageRectsDictionary[this.PageNumber];
                }
                int totRects = PageRectsList.Count;
                float min = 0;
                float max = pageHeight;
                float mid = max / 2;
                if (totRects > 0)
                {
                    int backgroundColor = MSWordUtility.GetBackgroundColorForPage(PageRectsList, totRects);
                    if (backgroundColor != 16777215)
                        newnode.SetXMLAttributeValue(enMetaTags.BackgroundColor, backgroundColor.ToString());
                }

                // The Page node is appended before any rectangle is tagged, so child taggers run
                // after it already exists in the metadata.
                _metadataNode.AppendChild(newnode);
                newnode = null;

                // First pass: records the smallest top among valid text or shape rectangles in
                // header stories. That rectangle is the top-most header, and the second pass flags
                // it. For example, header tops 36 and 50 leave _highestHeaderTop at 36.
                for (int idx = 1; idx <= PageRectsList.Count; idx++)
                {
                    // The abort check runs once per rectangle, so a cancelled dialog stops tagging
                    // at the next rectangle and Tag returns false.
                    if (ProgressDialog != null && ProgressDialog.IsAborting) return false;
                    var pri = PageRectsList[idx - 1];

                    var paraRange = pri.RectangleRange;
                    var rect = pri.Rectangle;
                    var rectType = pri.RectangleType;

                    if (pri.RectangleType == WdRectangleType.wdTextRectangle || pri.RectangleType == WdRectangleType.wdShapeRectangle)
                    {
                        if (pri.IsValid)
                        {
                            bool isHeader = MSWordUtility.IsHeaderStory(paraRange);
                            if (isHeader)
                            {
                                int top = rect.Top;
                                if (top < _highestHeaderTop) _highestHeaderTop = top;
                            }
                        }
                    }
                }
                // Second pass. For each rectangle it sets _rectIndex and _rect, then skips the
                // rectangle if it is invalid, is not a text or shape rectangle, or lies outside
                // the page.
                max = pageHeight;
                for (int idx = 1; idx <= PageRectsList.Count; idx++)
                {
                    if (ProgressDialog != null && ProgressDialog.IsAborting) return false;
                    _rectIndex = idx;
                    Microsoft.Office.Interop.Word.Rectangle rect = null;
                    PageRectInfo pri;
                    try
                    {
                        pri = PageRectsList[idx - 1];
                        rect = pri.Rectangle;
                    }
                    catch (Exception ex)
                    {
                        // A rectangle that cannot be read is skipped. _rectIndex has already
                        // advanced to it.
                        continue;
                    }
                    _rect = rect;
                    if (!pri.IsValid)
                    {
                        continue;
                    }

                    var paraRange = pri.RectangleRange;
                    var rectType = pri.RectangleType;

                    if (pri.RectangleType != WdRectangleType.wdTextRectangle && pri.RectangleType != WdRectangleType.wdShapeRectangle)
                        continue;

                    bool isWithinPage = MSWordUtility.IsRectangleWithinPage(pageRegion, rect);
                    if (!isWithinPage)
                        continue;

                    LigaturesUtility.FillRectData(idx, rect);

                    currentRectTop = pri.RectangleTop;

                    WdStoryType storyType = pri.StoryType;
                    bool isHeaderStory = MSWordUtility.IsHeaderStory(paraRange, storyType);
                    bool isFooterStory = MSWordUtility.IsFooterStory(paraRange, storyType);

                    // min ends up as the lowest header top seen so far and max as the highest
                    // footer top. The values depend on list order, so a text frame met before any
                    // header is compared against min 0 and max pageHeight.
                    if (isHeaderStory)
                    {
                        min = min < currentRectTop ? currentRectTop : min;
                    }
                    else if (isFooterStory)
                    {
                        max = max > currentRectTop ? currentRectTop : max;
                    }
                    else if (storyType == WdStoryType.wdTextFrameStory)
                    {
                        // A text frame at or above the lowest header top is treated as header, and
                        // one at or below the highest footer top as footer. For example, with min
                        // 60 and max 740, a frame at top 40 becomes header and one at 760 becomes
                        // footer.
                        if (currentRectTop <= min)
                            isHeaderStory = true;
                        else if (currentRectTop >= max)
                            isFooterStory = true;
                    }

                    if (isHeaderStory)
                    {
                        // The last argument marks the rectangle as a header. The other boolean is
                        // true only when this rectangle's top equals the top-most header top found
                        // in the first pass.
                        if (!new TGHeaderFooterRectangle(this, rect, (_highestHeaderTop == currentRectTop), true).Tag()) return false;
                    }
                    else if (isFooterStory)
                    {
                        if (!new TGHeaderFooterRectangle(this, rect, false, false).Tag()) return false;
                    }
                    else 
                    {
                        switch (storyType)
                        {
                            case WdStoryType.wdTextFrameStory:
                                if (rectType == WdRectangleType.wdTextRectangle)
                                {

                                    // Finds the tagged figure whose shape rectangle encloses this
                                    // frame. The result is null when there is none.
                                    string rectShapeId = GetParentShapeId(pri, PageRectsList);
                                    if (!new TGTextFrameRectangle(this, pri, rectShapeId).Tag()) return false;
                                }
                                break;
                            case WdStoryType.wdMainTextStory:
                            case WdStoryType.wdFootnotesStory:
                            case WdStoryType.wdEndnotesStory:

                                switch (rectType)
                                {
                                    case WdRectangleType.wdTextRectangle:
                                        if (!new TGTextRectangle(this, pri).Tag()) return false;
                                        break;

                                    case WdRectangleType.wdShapeRectangle:
                                        // Shape rectangles in body, footnote or endnote stories
                                        // first record an anchor for their shape range. They may
                                        // then be passed over as text boxes, or as auto shapes
                                        // without hyperlinks, or they may merge into an already
                                        // tagged inline shape.
                                        Microsoft.Office.Interop.Word.ShapeRange sr = paraRange.ShapeRange;
                                        if (sr.Count > 0)
                                        {
                                            // The key position starts as the shape range's Left
                                            // and Top. If its TextFrame has text, the two values
                                            // are replaced by the positions reported for the
                                            // frame's text range. If reading TextFrame throws, the
                                            // TextFrame2 bounds are tried instead, and any failure
                                            // there keeps the values set so far.
                                            object X = sr.Left;
                                            object Y = sr.Top;
                                            try
                                            {
                                                Microsoft.Office.Interop.Word.TextFrame txtfrm = sr.TextFrame;
                                                if (txtfrm.HasText > 0)
                                                {
                                                    Range txtRng = txtfrm.TextRange;
                                                    X = txtRng.get_Information(WdInformation.wdVerticalPositionRelativeToPage);
                                                    Y = txtRng.get_Information(WdInformation.wdHorizontalPositionRelativeToPage);
                                                }
                                            }
                                            catch
                                            {
                                                try
                                                {
                                                    Microsoft.Office.Core.TextFrame2 txtfrm = sr.TextFrame2;
                                                    if (txtfrm.HasText == MsoTriState.msoCTrue)
                                                    {
                                                        Microsoft.Office.Core.TextRange2 txtRng = txtfrm.TextRange;
                                                        X = txtRng.BoundLeft;
                                                        Y = txtRng.BoundTop;
                                                    }
                                                }
                                                catch
                                                {
                                                }
                                            }

                                            // The key is the two values joined by a comma, each
                                            // formatted by string.Format.
                                            string anchorKey = string.Format("{0},{1}", X, Y);
                                            if (sr.WrapFormat.Type == WdWrapType.wdWrapInline)
                                            {
                                                // An inline shape is keyed to its anchor's start
                                                // position and marked "Inline".
                                                Anchors[anchorKey] = new Tuple<int, string>(sr.Anchor.Start, "Inline");
                                            }
                                            else 
                                            {
                                                // A floating shape is keyed to the start of its
                                                // anchor's first sentence when the anchor begins
                                                // exactly there. Otherwise it is keyed to that
                                                // sentence's end. For example, an anchor at 120
                                                // inside a sentence spanning 100 to 150 stores 150.
                                                Range rng = sr.Anchor;
                                                Range firstSentence = rng.Sentences.First;
                                                int nextSentenceStart = firstSentence.Start;
                                                Anchors[anchorKey] = new Tuple<int, string>((rng.Start == nextSentenceStart) ? nextSentenceStart : firstSentence.End, null);
                                            }
                                            // Such shapes only record their anchor here, and no
                                            // TGShapeRectangle is created for them.
                                            bool isSpecialShape = sr.Type == MsoShapeType.msoTextBox || (sr.Type == MsoShapeType.msoAutoShape && paraRange.Hyperlinks.Count == 0);
                                            if (isSpecialShape)
                                            {
                                                continue;
                                            }
                                        }

                                        InlineShapes isl = paraRange.InlineShapes;
                                        if (isl.Count > 0)
                                        {
                                            // Searches the whole data tree for any element already
                                            // tagged with this page number and the ID of the first
                                            // inline shape. The InlineShapes collection is
                                            // one-based.
                                            XmlNode allreadynode = _rootDataNode.SelectSingleNode(".//*[@pageNo ='" + _pageNumber.ToString() + "' and @ShapeID='" + isl[1].GetID() + "']");
                                            if (allreadynode != null)
                                            {
                                                // An existing node found here is not tagged again.
                                                // If its order is below the current figure order, it
                                                // is moved up to the next figure order so it sorts
                                                // after figures tagged so far.
                                                float dataOrder = float.Parse(allreadynode.GetXMLAttributeValue(enMetaTags.DataElementOrder));
                                                if (dataOrder < _dataElementOrderOfFigure)
                                                    allreadynode.SetXMLAttributeValue(enMetaTags.DataElementOrder, DataElementOrderOfFigure);
                                                continue;
                                            }
                                        }

                                        // A shape rectangle reaches this point when its shape
                                        // range is empty or not passed over, and it has no already
                                        // tagged inline shape.
                                        if (!new TGShapeRectangle(this, rect).Tag()) return false;
                                        break;
                                }
                                break;

                            case WdStoryType.wdEvenPagesHeaderStory:
                            case WdStoryType.wdPrimaryHeaderStory:
                            case WdStoryType.wdFirstPageHeaderStory:
                                if (!new TGHeaderFooterRectangle(this, rect, (_highestHeaderTop == currentRectTop), true).Tag()) return false;
                                break;

                            case WdStoryType.wdEvenPagesFooterStory:
                            case WdStoryType.wdPrimaryFooterStory:
                            case WdStoryType.wdFirstPageFooterStory:
                                if (!new TGHeaderFooterRectangle(this, rect, false, false).Tag()) return false;
                                break;

                            // Footnote and endnote separator rectangles produce no output.
                            case WdStoryType.wdFootnoteSeparatorStory:
                                break;

                            case WdStoryType.wdEndnoteSeparatorStory:
                                break;
                        }
                    }

                    // Releases this iteration's COM rectangle. _rect still refers to it
                    // afterwards.
                    ComCleanup.ReleaseComObject(ref rect);
                }
            }
            catch (Exception exp)
            {
                // Any exception is logged and then thrown again to the caller.
                ErrorLogger.LogException(exp);
                throw exp;
            }
            return true;
        }

        
        #endregion

        #region Misc Properties.

        public override int DataElementOrder
        {
            get
            {
                // Each read increments before returning, so the first read gives 1 and every read
                // uses up a number.
                return ++_dataElementOrder;
            }
        }
        public override float DataElementOrderOfFigure
        {
            get
            {
                // Each read adds 0.00001 before returning, so reads starting from 0 give 0.00001,
                // then 0.00002. These fractional steps let figures sort between integer
                // data-element orders.
                _dataElementOrderOfFigure += 0.00001f;
                return _dataElementOrderOfFigure;
            }
            protected set { _dataElementOrderOfFigure = value; }
        }

        public override int RectangleIndex
        {
            get { return _rectIndex; }
        }

        public override Microsoft.Office.Interop.Word.Rectangle Rectangle
        {
            get { return _rect; }
        }

        public override int Layer
        {
            // Pages always report layer 0.
            get { return 0; }
        }


        public override float MasterRectTop
        {
            get { return this.currentRectTop; }
        }

        #endregion

        public override int PageNumber
        {
            get { return this._pageNumber; }
        }

        BoundingBox _boundingBox = null;
        public override BoundingBox BoundingBox
        {
            get { return _boundingBox; }
        }

        /// <summary>
        /// Smallest header top found by Tag's first pass. It stays Int32.MaxValue when the page has
        /// no valid header rectangle, and it is not reset between calls to Tag.
        /// </summary>
        private int _highestHeaderTop = Int32.MaxValue;
        private int _printOrder = 1;
        public override int PrintOrder
        {
            get
            {
                return _printOrder;
            }
        }

        /// <summary>
        /// The ID of the figure that holds a text-frame rectangle: the figure tagged for the valid shape
        /// rectangle of the page that encloses it (its data node's type is that shape's story hash).
        /// Null when no enclosing shape has been tagged.
        /// </summary>
        private string GetParentShapeId(PageRectInfo frame, List<PageRectInfo> pageRects)
        {
            // Candidates are scanned in list order, and the first enclosing shape with a tagged
            // figure wins. Enclosing shapes without a figure are passed over.
            foreach (PageRectInfo shape in pageRects)
            {
                if (shape == frame || !shape.IsValid || shape.RectangleType != WdRectangleType.wdShapeRectangle)
                    continue;
                // Containment includes shared edges. A shape at (10,10) sized 100x100 encloses a
                // frame at (20,20) sized 50x50, because 110 is at least 70 on both the right and
                // bottom sides.
                if (shape.RectangleLeft > frame.RectangleLeft || shape.RectangleTop > frame.RectangleTop
                    || shape.RectangleLeft + shape.RectangleWidth < frame.RectangleLeft + frame.RectangleWidth
                    || shape.RectangleTop + shape.RectangleHeight < frame.RectangleTop + frame.RectangleHeight)
                    continue;
                string hash = MSWordUtility.BuildStoryHashID(_pageNumber, shape.Rectangle, shape.RectangleRange);
                // Only direct Figure children of the root data node are searched.
                XmlNode figure = _rootDataNode.SelectSingleNode("Figure[@" + MetaDataFactory.GetEnumDescription(enMetaTags.Type) + "='" + hash + "']");
                if (figure != null)
                    return figure.GetXMLAttributeValue(enMetaTags.ID);
            }
            return null;
        }
    }
}
