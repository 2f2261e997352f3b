/*
 * Models one text rectangle of a Word page and the paragraphs inside it. Either constructor
 * records the rectangle's geometry, range bounds and story type. LoadTaggableObjects then walks
 * the range's paragraphs and builds a child for each one that belongs here, using the footnote,
 * endnote, list or plain paragraph class. Tag tags those children in order and then releases the
 * range and clears the list, even if a child throws, so an instance tags once. Rectangle finds a
 * stale COM rectangle again in the converter's page-rectangle cache by matching the stored
 * geometry.
 */
using DocumentFormat.OpenXml;
using log4net;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Word;
using NetCP = GarsaNex.PAW.Common;

namespace GarsaNex.PAW.Converters.Word
{
    /// <summary>
    /// Represents a text story (rectangle).
    /// </summary>
    class TGTextRectangle : Taggable, ITagGenerator
    {
        #region Data Members

        private ILog log = LogManager.GetLogger(typeof(TGTextRectangle));

        /// <summary>
        /// Per-rectangle map exposed through ProcessedFields; each rectangle starts with an empty
        /// one.
        /// </summary>
        private Dictionary<int, bool> processedFields = new Dictionary<int, bool>();

        protected Microsoft.Office.Interop.Word.Rectangle _rectangle = null;
        protected Microsoft.Office.Interop.Word.Range _rectRange = null;
        /// <summary>
        /// Set only by the PageRectInfo constructor, which obtains the range itself; a range passed
        /// in through the other constructor is never released here.
        /// </summary>
        private bool _ownsRectRange = false;
        /// <summary>
        /// Once true, Tag returns at once and ReleaseComResources does nothing, so both run their
        /// work only once.
        /// </summary>
        private bool _rectRangeReleased = false;
        /// <summary>
        /// Cached story type, filled eagerly by the PageRectInfo constructor and otherwise on the
        /// first read of RectStoryType.
        /// </summary>
        private Microsoft.Office.Interop.Word.WdStoryType? _rectStoryType = null;

        protected List<Taggable> _taggableList = new List<Taggable>();
        protected NetCP.BoundingBox _boundingBox = null;
        /// <summary>
        /// Start and End stay -1 when a constructor returned early for an invalid rectangle or had
        /// no range.
        /// </summary>
        protected int _start = -1;
        protected int _end = -1;
        protected List<Microsoft.Office.Interop.Word.Hyperlink> _hyperlinksList = new List<Microsoft.Office.Interop.Word.Hyperlink>();
        protected List<Microsoft.Office.Interop.Word.InlineShape> _inlineShapesList = new List<Microsoft.Office.Interop.Word.InlineShape>();
        private string _anchor = null;
        private string _placement = null;

        #endregion

        #region Properties
        override public Dictionary<int, bool> ProcessedFields
        {
            get
            {
                return processedFields;
            }
        }
        override public bool IsHeaderStory
        {
            get
            {
                // The three header kinds (even, first-page, primary) count as header stories;
                // every other story type, footers included, gives false.
                switch (RectStoryType)
                {
                    case Microsoft.Office.Interop.Word.WdStoryType.wdEvenPagesHeaderStory:
                        return true;
                    case Microsoft.Office.Interop.Word.WdStoryType.wdFirstPageHeaderStory:
                        return true;
                    case Microsoft.Office.Interop.Word.WdStoryType.wdPrimaryHeaderStory:
                        return true;
                }

                return false;
            }
        }
        override public bool IsFooterStory
        {
            get
            {
                switch (RectStoryType)
                {
                    case Microsoft.Office.Interop.Word.WdStoryType.wdEvenPagesFooterStory:
                        return true;
                    case Microsoft.Office.Interop.Word.WdStoryType.wdFirstPageFooterStory:
                        return true;
                    case Microsoft.Office.Interop.Word.WdStoryType.wdPrimaryFooterStory:
                        return true;
                }
                return false;
            }
        }
        override public string StoryID
        {
            get
            {
                Microsoft.Office.Interop.Word.WdStoryType storyType = RectStoryType;

                // Text frame stories are not unique by type alone, so the page and rectangle index
                // are appended, e.g. wdTextFrameStory-3-2 for page 3, index 2; other stories
                // return just the enum name, such as wdMainTextStory.
                if (storyType == Microsoft.Office.Interop.Word.WdStoryType.wdTextFrameStory)
                {
                    return storyType.ToString() + "-" + PageNumber.ToString() + "-" + RectangleIndex.ToString();
                }
                else
                    return storyType.ToString();
            }
        }

        override public Microsoft.Office.Interop.Word.Rectangle Rectangle
        {
            get
            {
                try
                {
                    // A cached rectangle is returned while it is still valid. If it is not, or the
                    // validity check throws, it is looked up again in the page cache, and the
                    // result may be null.
                    if (MSWordUtility.IsValidRect(_rectangle))
                        return _rectangle;
                    else
                        RefreshRectangle();
                }
                catch (System.Exception)
                {
                    RefreshRectangle();
                }

                return _rectangle;
            }
        }

        protected void RefreshRectangle()
        {
            // Before release, a missing range leaves nothing to match, so the rectangle is
            // cleared. After release the lookup still runs, because it needs only the stored
            // geometry fields.
            if (this._rectRange == null && !_rectRangeReleased)
            {
                _rectangle = null;
                return;
            }
            try
            {
                List<PageRectInfo> rectsList = null;
                // Candidates come from the converter's per-page list; a page with no entry leaves
                // rectsList null and falls through to the null result.
                WordConverter.PageRectsDictionary.TryGetValue(this.PageNumber, out rectsList);
                if (rectsList != null)
                {
                    int numOfRects = rectsList.Count;
                    for (int i = 0; i < numOfRects; ++i)
                    {
                        PageRectInfo temp = rectsList[i];
                        if (!temp.IsValid)
                            continue;
                        // First pass is a strict match on position, size, rectangle type and the
                        // stored range start and end, so two same-sized rectangles on one page are
                        // told apart by their text range.
                        if (temp.RectangleLeft == rectLeft && temp.RectangleTop == rectTop &&
                            temp.RectangleHeight == rectHeight && rectWidth == temp.RectangleWidth &&
                            temp.RectangleType == rectType && rectRangeStart == temp.RectangleRangeStart &&
                            temp.RectangleRangeEnd == rectRangeEnd)
                        {
                            _rectangle = temp.Rectangle;
                            return;
                        }
                    }

                    for (int i = 0; i < numOfRects; ++i)
                    {
                        PageRectInfo temp = rectsList[i];
                        if (!temp.IsValid)
                            continue;
                        // The second pass runs only when nothing matched strictly. It matches on
                        // geometry and type alone and takes the first valid entry, so the
                        // rectangle is still found when its range bounds no longer equal the
                        // stored ones.
                        if (temp.RectangleLeft == rectLeft && temp.RectangleTop == rectTop &&
                            temp.RectangleHeight == rectHeight && rectWidth == temp.RectangleWidth &&
                            temp.RectangleType == rectType)
                        {
                            _rectangle = temp.Rectangle;
                            return;
                        }
                    }
                }
            }
            catch
            {
            }
            // Any COM failure during the lookup, or no match in either pass, ends here with a null
            // rectangle.
            _rectangle = null;
        }

        protected Microsoft.Office.Interop.Word.WdStoryType RectStoryType
        {
            get
            {
                // Story type is read from the range at most once; later reads use the cached value
                // without a COM call.
                if (_rectStoryType.HasValue)
                    return _rectStoryType.Value;

                _rectStoryType = this._rectRange.StoryType;
                return _rectStoryType.Value;
            }
        }

        protected void ReleaseComResources()
        {
            // Repeat calls return at once.
            if (_rectRangeReleased)
                return;
            _rectRangeReleased = true;
            try
            {
                // Only a range this object obtained itself is released; a range passed in by the
                // caller is just dropped.
                if (_ownsRectRange && _rectRange != null)
                    ComCleanup.ReleaseComObject(_rectRange);
            }
            catch
            {
            }
            _rectRange = null;
            // Children are dropped together with the range.
            _taggableList.Clear();
        }

        /// <summary>
        /// Gets the bounding box of the text rectangle in page coordinates.
        /// </summary>
        override public NetCP.BoundingBox BoundingBox
        {
            get
            {
                return _boundingBox;
            }
        }

        /// <summary>
        /// Gets the start position of the rectangle in the story.
        /// </summary>
        /// <remarks>Start or End can be used to identify a paragraph, by comparing the start of the rectangle against
        /// the start of the paragraph and the end of the rectangle against the end of the paragraph.</remarks>
        override public int Start
        {
            get
            {
                return _start;
            }
        }
        /// <summary>
        /// Gets the end position of the rectangle in the story.
        /// </summary>
        /// <remarks>Start or End can be used to identify a paragraph, by comparing the start of the rectangle against
        /// the start of the paragraph and the end of the rectangle against the end of the paragraph.</remarks>
        override public int End
        {
            get
            {
                return _end;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Builds from a cached page rectangle. An invalid PageRectInfo returns early with no
        /// bounding box, Start and End of -1 and no children. Otherwise the story type is cached
        /// now, and the rectangle's position on the page selects its anchor and placement from
        /// TGPage.Anchors.
        /// </summary>
        public TGTextRectangle(Taggable parent, PageRectInfo rect): base(parent)
        {
            try
            {
                _rectangle = rect.Rectangle;
                if (rect == null || !rect.IsValid)
                    return;

                // The bounding box is left, top, right, bottom: left 50, top 100, width 200 and
                // height 30 give (50, 100, 250, 130).
                _boundingBox = new NetCP.BoundingBox(rect.RectangleLeft, rect.RectangleTop, rect.RectangleLeft + rect.RectangleWidth, rect.RectangleTop + rect.RectangleHeight);
                _rectRange = _rectangle.Range;
                _ownsRectRange = true; // We own this rectRange reference and need to release it
                               
                if (_rectRange != null)
                {
                    _rectStoryType = _rectRange.StoryType;
                    _start = _rectRange.Start;
                    _end = _rectRange.End;
                    // The stored range bounds come from the PageRectInfo, not from the live range,
                    // and RefreshRectangle's strict pass compares against them.
                    rectRangeEnd = rect.RectangleRangeEnd;
                    rectRangeStart = rect.RectangleRangeStart;

                    // The key is the range start's vertical and then horizontal position relative
                    // to the page, joined by a comma. Only an exact key match sets Anchor and
                    // Placement; otherwise both stay null.
                    string rangeStartLoc = rect.Rectangle.Range.Information[Microsoft.Office.Interop.Word.WdInformation.wdVerticalPositionRelativeToPage]
                        + "," + rect.Rectangle.Range.Information[Microsoft.Office.Interop.Word.WdInformation.wdHorizontalPositionRelativeToPage];
                    if (TGPage.Anchors.ContainsKey(rangeStartLoc))
                    {
                        this._anchor = TGPage.Anchors[rangeStartLoc].Item1.ToString();
                        this._placement = TGPage.Anchors[rangeStartLoc].Item2;
                    }
                    
                }

                rectLeft = rect.RectangleLeft;
                rectWidth = rect.RectangleWidth;
                rectTop = rect.RectangleTop;
                rectHeight = rect.RectangleHeight;
                rectType = rect.RectangleType;
                
                // Children are built only after the geometry, range and story type have been
                // recorded.
                this.LoadTaggableObjects();
            }
            catch (System.Exception)
            {
                // On any failure an owned range is released and the list cleared before
                // rethrowing.
                ReleaseComResources();
                throw;
            }
        }


        override public string Anchor
        {
            get { return this._anchor; }
        }

        override public string Placement
        {
            get { return this._placement; }
        }

        /// <summary>
        /// Builds from a live rectangle and a range supplied by the caller. The anchor is the start
        /// position of the shape's anchor as a string, and no placement is set. The range is not
        /// owned, and the story type is read lazily on first use.
        /// </summary>
        public TGTextRectangle(Taggable parent, Microsoft.Office.Interop.Word.Rectangle rect, Microsoft.Office.Interop.Word.Range range): base(parent)
        {
            try
            {
                this._anchor = rect.Range.ShapeRange.Anchor.Start.ToString();
                _rectangle = rect;
                if (rect == null || !MSWordUtility.IsValidRect(rect))
                    return;

                _boundingBox = new NetCP.BoundingBox(rect.Left, rect.Top, rect.Left + rect.Width, rect.Top + rect.Height);
                this._rectRange = range;
                if (_rectRange != null)
                {
                    _start = _rectRange.Start;
                    _end = _rectRange.End;
                    rectRangeEnd = rect.Range.End;
                    rectRangeStart = rect.Range.Start;
                }


                rectLeft = rect.Left;
                rectWidth = rect.Width;
                rectTop = rect.Top;
                rectHeight = rect.Height;
                rectType = rect.GetRectangleType();
                                
                this.LoadTaggableObjects();
            }
            catch (System.Exception)
            {
                ReleaseComResources();
                throw;
            }
        }

        /// <summary>
        /// Creates one child per paragraph that belongs to this rectangle, in document order,
        /// choosing its class by story type and list membership. Every per-paragraph COM object is
        /// released in the inner finally, which also runs on the continue paths.
        /// </summary>
        protected virtual void LoadTaggableObjects()
        {
            Microsoft.Office.Interop.Word.Paragraphs paragraphsObj = _rectRange.Paragraphs;
            int paragraphsCount = paragraphsObj.Count;
            // Word collections are indexed from 1, so the counter runs from 1 to Count inclusive.
            int compCtr = 1;
            try
            {
                Microsoft.Office.Interop.Word.WdStoryType storyType = RectStoryType;
                int storyStart = _rectRange.Start;

                while (compCtr <= paragraphsCount)
                {
                    Microsoft.Office.Interop.Word.Paragraph currElem = paragraphsObj[compCtr];
                    if (currElem == null)
                    {
                        compCtr++;
                        continue;
                    }
                    Microsoft.Office.Interop.Word.Range rng = null;
                    Microsoft.Office.Interop.Word.Characters ch = null;
                    Microsoft.Office.Interop.Word.ListFormat listFmt = null;
                    Microsoft.Office.Interop.Word.List list = null;
                    try
                    {
                        int offset = 0;
                        rng = currElem.Range;
                        string rngText = rng.Text;
                        int idx = 0;
                        // A paragraph that is only a page-break character has no content and gets
                        // no child.
                        if (rngText == "\x0c")
                        {
                            compCtr++;
                            continue;
                        }
                        // When a page break appears inside the text, offset becomes its index plus
                        // one, so "xy" followed by a break gives 3. A non-zero offset keeps the
                        // paragraph below even if it starts before this rectangle.
                        if ((idx = (rngText == null ? -1 : rngText.IndexOf('\x0c'))) > -1)
                        {
                            offset = idx + 1;
                        }
                        // Paragraphs that begin more than one character before the rectangle's
                        // range are skipped. With storyStart 100, a paragraph starting at 98 is
                        // skipped and one starting at 99 is kept.
                        if (rng.Start < storyStart - 1 && offset == 0)
                        {
                            compCtr++;
                            continue;
                        }

                        switch (storyType)
                        {
                            // Footnote and endnote stories always get their note paragraph
                            // classes, without a list check.
                            case Microsoft.Office.Interop.Word.WdStoryType.wdFootnotesStory:
                                this._taggableList.Add(new TGFootnoteParagraph(this, currElem));
                                break;
                            case Microsoft.Office.Interop.Word.WdStoryType.wdEndnotesStory:
                                this._taggableList.Add(new TGEndnoteParagraph(this, currElem));
                                break;
                            default:
                                {
                                    listFmt = rng.ListFormat;
                                    list = listFmt != null ? listFmt.List : null;
                                    bool isValidList = list != null && MSWordUtility.IsListValid(list, null);
                                    // A list paragraph becomes a list item only if it starts
                                    // inside this rectangle. One that starts a character earlier,
                                    // and was kept by the check above, becomes a plain
                                    // TGParagraph.
                                    bool isStoryCrossingParagraph = rng.Start >= storyStart;

                                    if (isValidList && isStoryCrossingParagraph)
                                    {
                                        this._taggableList.Add(new TGListParagraph(this, currElem));
                                    }
                                    else
                                    {
                                        this._taggableList.Add(new TGParagraph(this, currElem));
                                    }
                                }
                                break;
                        }
                    }
                    finally
                    {
                        // Objects are released in reverse order of acquisition: list objects
                        // first, then the paragraph range and the paragraph.
                        if (list != null) ComCleanup.ReleaseComObject(list);
                        if (listFmt != null) ComCleanup.ReleaseComObject(listFmt);
                        if (ch != null) ComCleanup.ReleaseComObject(ch);
                        if (rng != null) ComCleanup.ReleaseComObject(rng);
                        ComCleanup.ReleaseComObject(currElem);
                    }
                    compCtr++;
                }
            }
            catch (System.Exception)
            {
              throw;
            }
            finally
            {
                // The paragraphs collection is released even if a child constructor throws; the
                // exception still reaches the calling constructor, which releases the range.
                if (paragraphsObj != null) ComCleanup.ReleaseComObject(paragraphsObj);
            }
        }

        #endregion

        #region ITagGenerator Members
        /// <summary>
        /// Tags every element contained in the rectangle and then releases the rectangle's COM resources.
        /// </summary>
        /// <returns>True, indicating success.</returns>
        public bool Tag()
        {
            // After release the children have been cleared, so a second call does nothing and
            // still reports success.
            if (this._rectRangeReleased)
                return true;
            try
            {
                try
                {
                    // Children are tagged in paragraph order, and the first exception stops the
                    // loop and propagates.
                    foreach (Taggable taggable in _taggableList)
                    {
                        try
                        {
                            taggable.Tag();
                        }
                        catch
                        {
                            throw;
                        }
                    }
                }
                catch
                {
                    throw;
                }
            }
            finally
            {
                // Release runs whether tagging succeeded or not, so Tag tags the children at most
                // once.
                ReleaseComResources();
            }
            return true;
        }

        #endregion
    }
}
