/*
 * Wraps one Word table of figures and the layout rectangle it occupies on a page, and tags it
 * through MSWordUtility.AddTOC. The constructor saves the rectangle's position, size, type and
 * range into base-class fields. The Rectangle getter uses these to find the rectangle again on its
 * page when the one it holds is no longer valid. Tag() passes the shared UniqueId counter by
 * reference as an int and writes the updated value back.
 */
using System;
using Microsoft.Office.Interop.Word;
using GarsaNex.PAW.Common;
using System.Collections.Generic;
using System.Xml;

using urlParameters = System.Collections.Generic.Dictionary<GarsaNex.PAW.Common.paramNames, string>;

namespace GarsaNex.PAW.Converters.Word
{
    using Word = Microsoft.Office.Interop.Word;

    class TGTableOfFigures : Taggable
    {
        private readonly Word.TableOfFigures _toc = null;
        private Word.Rectangle _rect = null;
        private readonly int _pageNo = 0;

        /// <summary>
        /// Returns the held rectangle while it is valid. Otherwise, or if the check throws, the
        /// rectangle is looked up again, and the result may be null.
        /// </summary>
        public override Word.Rectangle Rectangle
        {
            get
            {
                try
                {
                    if (MSWordUtility.IsValidRect(this._rect))
                        return this._rect;

                    refreshRectangle();
                }
                catch (Exception)
                {
                    refreshRectangle();
                }
                return this._rect;
            }

        }

        /// <summary>
        /// Scans the page's rectangles for one with the saved left, top, height, width and type. It
        /// prefers a match whose range start and end also equal the saved ones, and otherwise keeps
        /// the first match by geometry. Unreadable or invalid rectangles are skipped. If the page
        /// cannot be read, the rectangle becomes null.
        /// </summary>
        protected void refreshRectangle()
        {
            try
            {
                // The page is looked up by PageNumber, not by _pageNo.
                Word.Page thisPage = WordConverter.WWin.Panes[1].Pages[PageNumber];
                Word.Rectangles recs = thisPage.Rectangles;
                int recCount = recs.Count;
                Word.Rectangle firstRec = null;

                for (int i = 1; i <= recCount; i++)
                {
                    Word.Rectangle rec;

                    try
                    {
                        rec = recs[i];
                    }
                    catch
                    {
                        continue;
                    }

                    if (!MSWordUtility.IsValidRect(rec))
                        continue;

                    int iLeft = rec.Left;
                    int iTop = rec.Top;
                    int iHeight = rec.Height;
                    int iWidth = rec.Width;
                    Word.WdRectangleType type = rec.GetRectangleType();

                    if (iLeft == rectLeft && iTop == rectTop && iHeight == rectHeight && iWidth == rectWidth && type == rectType)
                    {
                        if (firstRec == null) firstRec = rec;

                        try
                        {
                            Word.Range r = rec.Range;
                            if (r != null)
                            {
                                int rStart = r.Start;
                                int rEnd = r.End;

                                if (rectRangeStart == rStart && rectRangeEnd == rEnd)
                                {
                                    this._rect = rec;
                                    return;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                this._rect = firstRec;
            }
            catch
            {
                this._rect = null;
            }
        }

        public override int CurrentPageNo
        {
            get
            {
                return this._pageNo;
            }
        }

        public TGTableOfFigures(Taggable parent, int pageNo, Word.TableOfFigures toc, Word.Rectangle rect) : base(parent)
        {
            this._toc = toc;
            this._rect = rect;

            // A null or invalid rectangle returns early, which leaves _pageNo at 0 and the saved
            // geometry unset.
            if (rect == null || !MSWordUtility.IsValidRect(rect))
                return;

            _pageNo = pageNo;

            this.rectTop = rect.Top;
            this.rectWidth = rect.Width;
            this.rectHeight = rect.Height;
            this.rectLeft = rect.Left;
            this.rectRangeEnd = rect.Range.End;
            this.rectRangeStart = rect.Range.Start;
            this.rectType = rect.GetRectangleType();
        }

        public override bool Tag()
        {
            // UniqueId must parse as an int. AddTOC advances the counter, and the new value is
            // written back in invariant culture so the next ID continues from it.
            int tmp = int.Parse(Taggable.UniqueId);
            bool result = MSWordUtility.AddTOC(_tagsDoc, _rootStructsNode, _toc, CurrentPageNo, this.Rectangle, ref tmp);
            Taggable.UniqueId = tmp.ToString(System.Globalization.CultureInfo.InvariantCulture);
            return result;
        }
    }
}
