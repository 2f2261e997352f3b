/*
 * Builds and queries a static cache of text and image positions for a Word document, grouped by
 * story ID. LoadDocument walks every page of the active window's first pane, then each page's
 * rectangles and each rectangle's lines. It splits each text line at inline pictures into
 * DataPosition entries with page-relative boxes and records table-cell boxes along the way.
 * GetDPsForRange loads the cache on first use and maps a Word range to the cached entries of its
 * story, falling back to line boxes of a given rectangle. The cache, the current document and
 * MasterRectTop are shared static state, so a different document is only scanned after Reset
 * clears the cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Office.Interop.Word;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.Exceptions;

namespace GarsaNex.PAW.Converters.Word
{
    public partial class DocumentScannerX
    {
        #region Members

        /// <summary>
        /// Maps story ID to a List&lt;DataPosition&gt;; null means not loaded, which makes
        /// GetDPsForRange call LoadDocument, while GetStory assumes it is non-null.
        /// </summary>
        private static Hashtable stories = null;
        /// <summary>
        /// Cell boxes keyed as "storyID:start,end" of the cell's range; filled during loading, read
        /// by GetCellBBox, and not cleared by Reset.
        /// </summary>
        private static System.Collections.Hashtable CellsBBox = new Hashtable();

        /// <summary>
        /// Word Document
        /// </summary>
        public static Microsoft.Office.Interop.Word.Document Doc = null;

        public static Hashtable BOXES = new Hashtable();

        static int MainStoryPos = 0;
		/// <summary>
		/// Top of the rectangle LoadPage is scanning; every DataPosition created while loading
		/// takes this value, including those from table-cell rectangles nested inside it.
		/// </summary>
		public static float MasterRectTop = 0;

        #endregion

        #region Static Methods

        /// <summary>
        /// True for character codes 11, 12, 14 and 15, which TrimRange strips from range ends.
        /// </summary>
        public static bool IsControlChar(char c) {
            return c == 11 || c == 12 || c == 14 || c == 15;
        }

        /// <summary>
        /// Narrows the range in place, moving the caller's range object, by skipping leading and
        /// trailing control characters, and whitespace too when bRemoveSpaces is set. If the range
        /// still begins with spaces followed by a control character, it recurses with bRemoveSpaces
        /// true. Example: with bRemoveSpaces false, " \x0Babc" keeps its start, the scan finds code
        /// 11 after the space, and the second pass trims it to "abc".
        /// </summary>
        public static bool TrimRange(ref Range range, bool bRemoveSpaces) {
            Characters chars = range.Characters;
            // chars is the range's live Characters collection, so chars[1] is the new first
            // character after each Start increment.
            while(range.End > range.Start && chars[1].Text != null && (IsControlChar(chars[1].Text[0]) || (bRemoveSpaces && Char.IsWhiteSpace(chars[1].Text[0])))) {
                if (range.End == range.Start) return false;
                range.Start++;
            }
            // end indexes the last character of the range and is read again after each trim.
            int end = chars.Count;
            while (range.End > range.Start && chars[end].Text != null && (IsControlChar(chars[end].Text[0]) || (bRemoveSpaces && Char.IsWhiteSpace(chars[end].Text[0])))) {
                if(range.End == range.Start) return false;
                range.End--;
                end = chars.Count;
            }

            bool hasControlChar = false;
            // Scans leading characters while they are spaces or control characters, stopping at
            // the first control character.
            for (int i = 1; i <= end && range.End > range.Start && range.Characters[i].Text != null && (IsControlChar(range.Characters[i].Text[0]) || range.Characters[i].Text[0] == ' ') && !hasControlChar; i++) {
                hasControlChar = IsControlChar(range.Characters[i].Text[0]);
            }
            if(hasControlChar) return TrimRange(ref range, true);
            return true;
        }

        /// <summary>
        /// Returns cached entries of storyID that match the trimmed range: exact start and end
        /// first, else those starting inside it, else those enclosing it. curretRectTop is only a
        /// flag: any value but int.MinValue moves every returned box up by 10. With copy, new
        /// DataPosition objects are returned instead of the cached ones.
        /// </summary>
        public static List<DataPosition> GetDPsForRange(float curretRectTop, string storyID, Range range, bool copy, Microsoft.Office.Interop.Word.Rectangle rect = null, int pageNo = 0) {
            List<DataPosition> DPs = new List<DataPosition>();
            int rs = range.Start;
            int re = range.End;
            try {
                if (TrimRange(ref range, false)) {
                    // The first lookup after Reset or at startup scans the whole document the
                    // range belongs to.
                    if (stories == null) LoadDocument(range.Document);

                    List<DataPosition> dps = GetStory(storyID);
                    DPs.AddRange(dps.Where(a => a.RangeStart == range.Start && a.RangeEnd == range.End));
                    if (DPs.Count == 0) {
                        // Example: for a trimmed range 50–80 with cached entries 40–60 and 60–90,
                        // there is no exact match, this test keeps 60–90, and 40–60 is dropped
                        // because it starts before 50.
                        DPs.AddRange(dps.Where(a => a.RangeStart >= range.Start && a.RangeStart < range.End));
                        if (DPs.Count == 0) {
                            DPs.AddRange(dps.Where(a => a.RangeStart <= range.Start && a.RangeEnd >= range.End));
                        }
                    }
                }
            }
            finally {
                // Restores the caller's bounds even when matching throws, writing back only bounds
                // that changed.
                if (rs != range.Start) range.Start = rs;
                if (re != range.End) range.End = re;
            }

            Characters _chars = range.Characters;

            string text;
            // When nothing matched and the range starts with whitespace or code 14 or 15, retry
            // once with spaces trimmed; int.MinValue stops the nested call from shifting, since
            // this call may shift afterwards.
            if (DPs.Count == 0 && _chars.Count > 0) { 
                text = _chars[1].Text;
                if (text != null && (Char.IsWhiteSpace(text[0]) || text[0] == '\x0E' || text[0] == '\x0F'))
                {
                    if (TrimRange(ref range, true) && range.Text != null) {
                        DPs = GetDPsForRange(int.MinValue, storyID, range, copy);
                    }
                }
            }

            // One TEXT entry per line of rect that contains the range's start or end, boxed by
            // that line and covering the whole range; an error while reading lines keeps what was
            // already added.
            if (DPs.Count == 0 && rect != null) { // there is no text like a highlight
                // draw some box around rect
                try {
                    foreach (Line line in rect.Lines) {
                        if ((line.Range.Start <= range.Start && line.Range.End >= range.Start) || line.Range.Start <= range.End && line.Range.End >= range.End)
                            DPs.Add(new DataPosition(pageNo, range.Start, range.End, EnRangeTypes.TEXT, new BoundingBox(line.Left, line.Top, line.Left + line.Width, line.Top + line.Height), line.Range, MasterRectTop));
                    }
                }
                catch { }
            }

			// With copy, the caller gets copies, so neither the shift below nor the caller changes
			// the cached positions.
			if (copy) DPs = DPs.ConvertAll(p => new DataPosition(p));

			// Both the line box and the rectangle box move by 10; int.MinValue is the no-shift
			// marker.
			if (curretRectTop != int.MinValue) {
				foreach (DataPosition p in DPs) {
					p.LineBoundingBox.Top -= 10;
					p.LineBoundingBox.Bottom -= 10;

					p.RectBoundingBox.Top -= 10;
					p.RectBoundingBox.Bottom -= 10;
				}
			}

			return DPs;
        }

        /// <summary>
        /// Rebuilds the whole cache for doc: a fresh table, every page loaded in order, then each
        /// story list sorted by DataPosition's own ordering. Any exception restarts the load once
        /// from a new empty table, and a second failure is rethrown. The status event shows an
        /// analysing message during the load and is cleared with null on every exit.
        /// </summary>
        public static void LoadDocument(Document doc) {
            try {
                bool retry = true;

                while(true) {
                    try {
                        Doc = doc;
                        stories = new Hashtable();
                        // The page count comes from the first pane of the active window, so the
                        // document needs an open window.
                        int pageCount = doc.ActiveWindow.Panes[1].Pages.Count;
                        Globals.StatusEvent?.Invoke(-1, -1, ResourceManager.GetString("MSG_ANALYZING_DOCUMENT"));
                        for (int i = 1; i <= pageCount; i++) {
                            LoadPage(i);
                        }
                        foreach(List<DataPosition> dps in stories.Values) {
                            dps.Sort();
                        }
                        break;
                    }
                    catch(Exception e) {
                        if (retry) {
                            retry = false;
                            continue;
                        }
                        else
                            throw e;
                    }
                }
            }
            finally {
                Globals.StatusEvent?.Invoke(-1, -1, null);
            }

        }

        /// <summary>
        /// Returns the story's list, creating and storing an empty one on first request, so an
        /// unknown ID gives an empty list that later adds go into; needs stories to be non-null.
        /// </summary>
        public static List<DataPosition> GetStory(string storyID) {
            List<DataPosition> l = stories[storyID] as List<DataPosition>;
            if (l == null) {
                l = new List<DataPosition>();
                stories[storyID] = l;
            }
            return l;
        }

        /// <summary>
        /// Drops the position cache so the next GetDPsForRange reloads; Doc, CellsBBox and
        /// MasterRectTop keep their values.
        /// </summary>
        public static void Reset() {
            if (stories != null) {
                stories.Clear();
                stories = null;
            }
            MainStoryPos = 0;
        }

        #endregion

        #region Private Static Methods

        /// <summary>
        /// Adds the positions of one 1-based page; throws without a document or when pageNo exceeds
        /// the page count, and returns true when the page itself cannot be fetched.
        /// </summary>
        private static bool LoadPage(int pageNo)
        {
            if (Doc == null)
                throw new Exception("Document not set.");

            if (pageNo > Doc.ActiveWindow.Panes[1].Pages.Count)
                throw new Exception("Page number out of range");

            try
            {
                Microsoft.Office.Interop.Word.Page page = null;
				try {
					page = Doc.ActiveWindow.Panes[1].Pages[pageNo];
				}
				catch {
					// the last page may be empty
					return true; 
				}
                // Skips rectangles whose type cannot be read and types from wdShapeRectangle
                // through wdDocumentControlRectangle in enum order; only valid rectangles with
                // lines, outside headers and footers, are loaded.
                for (int i = 1; i <= page.Rectangles.Count; i++)
                {
					Microsoft.Office.Interop.Word.Rectangle rect = page.Rectangles[i];
					WdRectangleType rt = WdRectangleType.wdTextRectangle;
					try { rt = rect.GetRectangleType(); }
					catch { continue; }
					if (rt >= WdRectangleType.wdShapeRectangle && rt <= WdRectangleType.wdDocumentControlRectangle)
						continue;
					if (MSWordUtility.IsValidRect(rect) && rect.Lines.Count > 0) {
						Range storyRange = rect.Range;
						if (!MSWordUtility.IsFooterStory(storyRange, null) && !MSWordUtility.IsHeaderStory(rect.Range, null)) { // skip header and footer
							object scrollIntoView = true;
							object missing = rect.Range;
							WordConverter.WWin.ScrollIntoView(missing, ref scrollIntoView);
							string storyID = MSWordUtility.BuildStoryHashID(pageNo, rect, rect.Range);
							// Set before LoadRectangle so the entries of this rectangle and of its
							// table cells carry its top.
							MasterRectTop = rect.Top;
							LoadRectangle(pageNo, rect, storyID);
						}
					}
				}
            }
            catch (Exception e)
            {
                throw e;
            }
            return true;
        }

        /// <summary>
        /// Checks the type again because table rows call this directly with cell rectangles, then
        /// loads each line.
        /// </summary>
        private static void LoadRectangle(int page, Microsoft.Office.Interop.Word.Rectangle rect, string storyID) {
            WdRectangleType rt = rect.GetRectangleType();
            if (rt >= WdRectangleType.wdShapeRectangle && rt <= WdRectangleType.wdDocumentControlRectangle)
                return;
            foreach (Line line in rect.Lines) {
                LoadLine(page, rect, line, storyID);
            }
        }

        private static void AddCellBBox(string storyID, Cell cell, Microsoft.Office.Interop.Word.Rectangle rect) {
            string key = storyID + ":" + cell.Range.Start.ToString() + "," + cell.Range.End.ToString();
            CellsBBox[key] = new BoundingBox(rect.Left, rect.Top, rect.Width, rect.Height, true);
        }

        /// <summary>
        /// Returns the box stored for the cell under the same story ID, or null when none was
        /// recorded, for example before loading.
        /// </summary>
        public static BoundingBox GetCellBBox(string storyID, Cell cell) {
            string key = storyID + ":" + cell.Range.Start.ToString() + "," + cell.Range.End.ToString();
            return CellsBBox[key] as BoundingBox;
        }

        /// <summary>
        /// Text lines become positions; a table-row line records a box for the first cell of each
        /// row rectangle that has lines, then loads that rectangle's lines recursively; other line
        /// types add nothing.
        /// </summary>
        private static void LoadLine(int page, Microsoft.Office.Interop.Word.Rectangle rect, Line line, string storyID) {
            switch (line.LineType) {
                case WdLineType.wdTextLine:
                    ProcessRectangle(page, rect, line, storyID);
                    break;
                case WdLineType.wdTableRow:
                    for (int i = 1; i < line.Rectangles.Count; i++) {
                        Microsoft.Office.Interop.Word.Rectangle r = line.Rectangles[i];
                        if (r.Lines.Count > 0 && r.Range != null && r.Range.Cells != null && r.Range.Cells.Count > 0)
                            AddCellBBox(storyID, r.Range.Cells[1], r);
                        LoadRectangle(page, r, storyID);
                    }
                    break;
                default:
                    break;
            }
        }

        private static void ProcessRectangle(int page, Microsoft.Office.Interop.Word.Rectangle rect, Line line, string storyID) {
            ProcessRange(page, rect, line, line.Range, storyID);
        }

        /// <summary>
        /// Endnote and footnote targets accept their own story or the main text story; any other
        /// target accepts every story type.
        /// </summary>
        private static bool IsRangeValid(WdStoryType rangeType, WdStoryType validFor) {
            switch (validFor) {
                case WdStoryType.wdEndnotesStory:
                    return (rangeType == WdStoryType.wdEndnotesStory || rangeType == WdStoryType.wdMainTextStory);
                case WdStoryType.wdFootnotesStory:
                    return (rangeType == WdStoryType.wdFootnotesStory || rangeType == WdStoryType.wdMainTextStory);
                default:
                    return true;
            }
        }

        /// <summary>
        /// Left is the first character's page position; right is the last character's position plus
        /// its width from GetStringWidth.
        /// </summary>
        private static void GetRangeLeftAndRight(Range range, out float left, out float right) {
            int count = range.Characters.Count;
            left = (float)range.Characters[1].Information[WdInformation.wdHorizontalPositionRelativeToPage];
            Font font = range.Characters[count].Font;
            string text = range.Characters[count].Text;
            right = (float)range.Characters[count].Information[WdInformation.wdHorizontalPositionRelativeToPage];
            right = right + GetStringWidth(font, text);
        }

        /// <summary>
        /// Keeps supported fields whose result starts at or after the range start and releases the
        /// COM object of every other field; the caller owns the returned fields.
        /// </summary>
        private static List<Field> GetFieldsInRange(Range range) {
            List<Field> fields = new List<Field>();
            for (int i = 1; i <= range.Fields.Count; i++) {
                Field fld = range.Fields[i];
                if (IsSupportedField(fld) && fld.Result.Start >= range.Start) {
                    fields.Add(fld);
                } else {
                    ComCleanup.ReleaseComObject(fld);
                }
            }
            return fields;
        }

        /// <summary>
        /// Check boxes count only when their value can be read or no form field is found; text
        /// inputs, drop-downs and page references always count; ActiveX controls count when their
        /// lower-cased class type starts with a listed Forms prefix; all else does not.
        /// </summary>
        public static bool IsSupportedField(Field fld) {
            if (fld == null) return false;
            string classType;
            switch (fld.Type) {
                case WdFieldType.wdFieldFormCheckBox:
                    try {
                        FormField formField = MSWordUtility.GetFormField(fld);
                        if (formField != null) {
                            object t = formField.CheckBox.Value;
                            string val = t.ToString();
                        }
                    }
                    catch {
                        return false;
                    }
                    return true;
                case WdFieldType.wdFieldFormTextInput:
                case WdFieldType.wdFieldFormDropDown:
                    return true;
                case WdFieldType.wdFieldOCX:
                    classType = fld.OLEFormat.ClassType.ToLower();
                    if (classType.StartsWith("forms.textbox.") ||
                        classType.StartsWith("forms.checkbox.") ||
                        classType.StartsWith("forms.label.") ||
                        classType.StartsWith("forms.optionbutton.") ||
                        classType.StartsWith("forms.combobox.") ||
                        classType.StartsWith("forms.commandbutton.") ||
                        classType.StartsWith("forms.listbox.") ||
                        classType.StartsWith("forms.togglebutton.") ||
                        classType.StartsWith("forms.spinbutton.") ||
                        classType.StartsWith("forms.scrollbar."))
                        return true;
                    break;
                case WdFieldType.wdFieldPageRef:
                    return true;
                default:
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Builds one line's entries, sorts them, gives each the rectangle's box, widens each line
        /// box to the next entry's left edge, and appends them to the story. Example: boxes ending
        /// at 100 and starting at 112 leave the first ending at 112.
        /// </summary>
        private static void ProcessRange(int page, Microsoft.Office.Interop.Word.Rectangle rect, Line line, Range range, string storyID) {
            List<DataPosition> lineDPs = new List<DataPosition>();
            ProcessSubRange(page, rect, line, range, range.Start, storyID, lineDPs, false);
            lineDPs.Sort();
            for (int i = 0; i < lineDPs.Count; i++) {
                lineDPs[i].RectBoundingBox = new BoundingBox(rect.Left, rect.Top, rect.Left + rect.Width, rect.Top + rect.Height);
                if (i < lineDPs.Count - 1 && lineDPs[i].LineBoundingBox.Right < lineDPs[i + 1].LineBoundingBox.Left)
                    lineDPs[i].LineBoundingBox.Right = lineDPs[i + 1].LineBoundingBox.Left;
                GetStory(storyID).Add(lineDPs[i]);
            }
        }

        /// <summary>
        /// The boxes of a line's range from start to its end: text up to each inline picture, the picture
        /// itself (its own box), and the text after it. Text boxes span the line's height; a segment that
        /// starts the line starts at the line's left, one that ends it ends at the line's right.
        /// splitByLanguage gives one box per run of characters in one language.
        /// </summary>
        private static void ProcessSubRange(int page, Microsoft.Office.Interop.Word.Rectangle rect, Line line, Range range, int start, string storyID, List<DataPosition> dps, bool splitByLanguage) {
            if (range == null || start >= range.End)
                return;
            Range lineRange = line.Range;
            float top = line.Top, bottom = line.Top + line.Height;
            // Left is the line's left when start is at or before the line start, else the page
            // position of the character at start.
            float left = start <= lineRange.Start ? line.Left : (float)SubRange(range, start, start).Information[WdInformation.wdHorizontalPositionRelativeToPage];
            int end = range.End;
            foreach (InlineShape shape in range.InlineShapes) {
                int s = shape.Range.Start;
                if (s < start || s >= end)
                    continue;
                BoundingBox shapeBox = GetShapeBoundingBox(shape);
                AddSubRangeDPs(page, start, s, new BoundingBox(left, top, shapeBox.Left, bottom), range, dps, splitByLanguage);
                dps.Add(new DataPosition(page, s, s + 1, EnRangeTypes.IMAGE, shapeBox, shape.Range, MasterRectTop));
                start = s + 1;
                left = shapeBox.Right;
            }
            float right = end >= lineRange.End ? line.Left + line.Width : (float)SubRange(range, end, end).Information[WdInformation.wdHorizontalPositionRelativeToPage];
            AddSubRangeDPs(page, start, end, new BoundingBox(left, top, right, bottom), range, dps, splitByLanguage);
        }

        /// <summary>A range of the same story from start to end.</summary>
        private static Range SubRange(Range range, int start, int end) {
            // Duplicate gives a separate range, so moving it leaves the caller's range unchanged.
            Range sub = range.Duplicate;
            sub.SetRange(start, end);
            return sub;
        }

        private static void AddSubRangeDPs(int page, int start, int end, BoundingBox box, Range range, List<DataPosition> dps, bool splitByLanguage) {
            // Empty or reversed spans add nothing, so a picture at the very start yields no text
            // entry before it.
            if (end <= start)
                return;
            Range sub = SubRange(range, start, end);
            if (splitByLanguage)
                dps.AddRange(DataPosition.CreateDataPositions(page, start, end, EnRangeTypes.TEXT, box, sub, MasterRectTop));
            else
                dps.Add(new DataPosition(page, start, end, EnRangeTypes.TEXT, box, sub, MasterRectTop));
        }

        /// <summary>
        /// Top is the character's page position and bottom adds the font size; both stay -1 when
        /// range is null or charIndex exceeds the character count.
        /// </summary>
        public static void GetCharacterTopAndBottom(Range range, int charIndex, out float top, out float bottom) {
            top = bottom = -1;

            if (range == null || range.Characters.Count < charIndex)
                return;

            top = (float)range.Characters[charIndex].Information[WdInformation.wdVerticalPositionRelativeToPage];
            bottom = top + range.Characters[charIndex].Font.Size;

        }

        //calculate the width of one string
        public static float GetStringWidth(Font font, string str) {
            // Null or empty text measures as the font size, or 0 without a font, and a measuring
            // error also gives the font size. Otherwise GDI+ measures in points and the result is
            // scaled by 72/300, e.g. 30 becomes 7.2.
            float pixels = 0;

            if (string.IsNullOrEmpty(str) || font == null) {
                pixels = font != null ? font.Size : 0;
            }
            else {
                try {
                    using (System.Drawing.Bitmap _bitmap = new System.Drawing.Bitmap(1, 1))
                    using (System.Drawing.Graphics _gp = System.Drawing.Graphics.FromImage(_bitmap)) {
                        _gp.PageUnit = System.Drawing.GraphicsUnit.Point;
                        pixels = _gp.MeasureString(str, new System.Drawing.Font(font.Name, font.Size, System.Drawing.GraphicsUnit.Point)).Width * 72f / 300f;
                    }
                }
                catch (Exception) {
                    pixels = font.Size;
                }
            }
            return pixels;
        }

        /// <summary>
        /// Left is the character's page position and right adds its measured width; both stay 0
        /// when range is null or charIndex is past the end.
        /// </summary>
        public static void GetCharacterLeftAndRight(Range range, int charIndex, out float left, out float right) {
            left = right = 0;
            if (range == null || range.Characters.Count < charIndex)
                return;

            String text = range.Characters[charIndex].Text;

            left = (float)range.Characters[charIndex].Information[WdInformation.wdHorizontalPositionRelativeToPage];

            float charWidth = 0;

            charWidth = GetStringWidth(range.Characters[charIndex].Font, text);

            right = left + charWidth;
        }

        /// <summary>
        /// Top adds the paragraph's space before when the picture lies in one paragraph, keeping
        /// the raw position if that fails; the size is the picture's own width and height.
        /// </summary>
        public static BoundingBox GetShapeBoundingBox(InlineShape inlineshape)
        {
            // adjust left and top
            float left = (float)inlineshape.Range.Information[Microsoft.Office.Interop.Word.WdInformation.wdHorizontalPositionRelativeToPage];
            float top = (float)inlineshape.Range.Information[Microsoft.Office.Interop.Word.WdInformation.wdVerticalPositionRelativeToPage];
            try {
                if (inlineshape.Range.Paragraphs.Count == 1) top += inlineshape.Range.Paragraphs[1].SpaceBefore;
            }
            catch { }

            float width = inlineshape.Width;
            float height = inlineshape.Height;

            return new BoundingBox(left, top, left + width, top + height);
        }

        /// <summary>
        /// Every output stays -1 when range is null or charIndex is past the end; the page number
        /// belongs to the whole range's active end, not to the character.
        /// </summary>
        public static void GetCharacterCoordinates(Range range, int charIndex, out float left, out float right, out float top, out float bottom, out int pageNumber) {
            top = bottom = left = right = -1;
            pageNumber = -1;
            if (range == null || range.Characters.Count < charIndex)
                return;
            GetCharacterLeftAndRight(range, charIndex, out left, out right);
            GetCharacterTopAndBottom(range, charIndex, out top, out bottom);
            pageNumber = (int)range.Information[WdInformation.wdActiveEndPageNumber];
        }

        /// <summary>
        /// Returns one less than the start of the first entry on a later page than the first entry,
        /// or -1 with fewer than two entries or no later page. Example: entries on pages 2, 2, 3
        /// with the third starting at 540 give 539.
        /// </summary>
        public static int GetIndexOfPageChange(string storyID, Range range) {
            List<DataPosition> dps = GetDPsForRange(int.MinValue, storyID, range, false);
            if (dps.Count <= 1)
                return -1;
            int last = dps[0].PageNumber;
            for (int i = 1; i < dps.Count; i++) {
                if (dps[i].PageNumber > last) {
                    return dps[i].RangeStart - 1;
                }
            }
            return -1;
        }
        #endregion
    }
}
