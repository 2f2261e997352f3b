/*
 * Wraps a single Word form element (a legacy form field, a content control, or a field whose
 * embedded OLE control is read late-bound) and derives a help text, a display name and an on-page
 * width and height from it. Each constructor sets one typed reference plus GenericField, and every
 * member branches on whichever typed reference is non-null. HelpText checks the form field first,
 * then the content control, then the OCX field. calculateFormSize and ToString check the OCX field
 * first. calculateFormSize measures OCX controls directly and otherwise calls calculateCCSize or
 * calculateWordFieldSize, which read character coordinates through MSWordUtility against
 * WordConverter.WDoc and clamp positions to MSWordUtility.DocumentRangeEnd.
 */
using System;
using System.Text;
using System.Windows.Forms;
using GarsaNex.PAW.Common;
using NCWord = Microsoft.Office.Interop.Word;

namespace GarsaNex.PAW.Converters.Word
{
    public class WordFieldInfo
    {
        #region constructors & deconstructor
        /// <summary>
        /// Wraps a legacy form field. MaxFieldLength starts at 0 and every other field keeps its
        /// default value.
        /// </summary>
        public WordFieldInfo(NCWord.FormField field, ListBox list)
        {
            this.WordField = field;
            this.GenericField = field;
            this._parentList = list;
            this.MaxFieldLength = 0;
        }

        /// <summary>
        /// Wraps a content control. Its Title and Range are used later for the label and the size.
        /// </summary>
        public WordFieldInfo(NCWord.ContentControl contentControl, ListBox list)
        {
            this.WordCC = contentControl;
            this.GenericField = contentControl;
            this._parentList = list;
            this.MaxFieldLength = 0;
        }
        /// <summary>
        /// Wraps a field whose OLEFormat.Object is queried for Caption, Text, Name, Width and
        /// Height, and whose InlineShape.Range locates it in the text.
        /// </summary>
        public WordFieldInfo(NCWord.Field ocxField, ListBox list)
        {
            this.WordOCXField = ocxField;
            this.GenericField = ocxField;
            this._parentList = list;
            this.MaxFieldLength = 0;
        }
        #endregion

        #region property definitions
        /// <summary>
        /// Holds whichever of the three wrapped objects was passed to the constructor. It is typed
        /// dynamic so late-bound calls resolve on any of them.
        /// </summary>
        public dynamic GenericField { get; set; }
        /// <summary>
        /// Each constructor sets exactly one of these three. All logic below picks its branch by
        /// testing which one is non-null.
        /// </summary>
        public NCWord.FormField WordField = null;
        public NCWord.ContentControl WordCC = null;
        public NCWord.Field WordOCXField = null;
        #endregion

        public int listIndex;
        public int MaxFieldLength;
        /// <summary>
        /// Filled by calculateFormSize. Both stay 0 until it is called.
        /// </summary>
        public float Width;
        public float Height;
        public MathUtility.enMeasurementUnit Unit;
        public string ButtonAction;
        public string SubmitType;
        public string SubmitURL;
        public string ButtonJScript;

        ListBox _parentList;
        /// <summary>
        /// Backing store for HelpText. When non-empty it takes priority over every derived value,
        /// and it also caches an OCX caption once one is found.
        /// </summary>
        private string helpText;

        /// <summary>
        /// Resolves a label in this order: the stored value, then the element's own text (status
        /// text, title or caption), and finally the readable text of the neighbouring range in the
        /// document.
        /// </summary>
        public string HelpText
        {
            get
            {
                // A null or empty stored value falls through to the lookups below.
                if (helpText != null && helpText.Length > 0)
                    return helpText;

                else if (WordField != null)
                {
                    string statusText = null;
                    // Reading StatusText goes through COM and may throw. Failures are swallowed
                    // and treated as no status text.
                    try
                    {
                        statusText = WordField.StatusText;
                    }
                    catch { }

                    if (statusText != null)
                        if (statusText.Length > 0)
                            return statusText;

                    NCWord.Range wordPrevRange = null;
                    // For types whose enum name contains CheckBox, the following range is read.
                    // For every other type, the preceding range is read.
                    if (!WordField.Type.ToString().Contains("CheckBox"))
                        wordPrevRange = MSWordUtility.GetPreviousRange(WordField.Range);
                    else
                        wordPrevRange = MSWordUtility.GetNextRange(WordField.Range);

                    // The neighbour's text is cleaned by GetReadableString and trimmed. A null
                    // neighbour gives an empty string, never null.
                    if (wordPrevRange != null)
                        return StringUtility.GetReadableString(wordPrevRange.Text).Trim();
                    else
                        return "";
                }
                else if (WordCC != null)
                {
                    // A non-empty Title is returned as is. Otherwise the same neighbour lookup as
                    // for form fields applies.
                    if(WordCC.Title != null && WordCC.Title.Length > 0)
                        return WordCC.Title;

                    else {
                        NCWord.Range wordPrevRange = null;
                        if (!WordCC.Type.ToString().Contains("CheckBox"))
                            wordPrevRange = MSWordUtility.GetPreviousRange(WordCC.Range);
                        else
                            wordPrevRange = MSWordUtility.GetNextRange(WordCC.Range);

                        if (wordPrevRange != null)
                            return StringUtility.GetReadableString(wordPrevRange.Text).Trim();
                        else
                            return "";
                    }
                }
                else if (WordOCXField != null)
                {
                    // The caption is read late-bound from the OLE object. A control without a
                    // Caption property throws, and Text is tried instead. If that also throws, the
                    // outer catch moves on to the neighbour-range lookup.
                    try
                    {
                        object objCaption = null;
                        try
                        {
                            objCaption = WordOCXField.GetType().InvokeMember("Caption",
                                System.Reflection.BindingFlags.GetProperty, null, WordOCXField.OLEFormat.Object, null);
                        }
                        catch
                        {
                            objCaption = WordOCXField.GetType().InvokeMember("Text",
                            System.Reflection.BindingFlags.GetProperty, null, WordOCXField.OLEFormat.Object, null);
                        }

                        if (objCaption != null)
                        {
                            // This cast throws when the property returns something other than a
                            // string. The outer catch absorbs that and falls through.
                            string caption = (string)objCaption;
                            if (caption != null)
                                caption = StringUtility.GetReadableString(caption).Trim();

                            // Empty captions and captions containing CheckBox or Radio are
                            // rejected. An accepted caption is cached in helpText, so later reads
                            // return it without another COM call.
                            if (caption.Length > 0 && !caption.Contains("CheckBox") && !caption.Contains("Radio"))
                            {
                                helpText = caption;
                                return helpText;
                            }
                        }
                    }
                    catch
                    {
                    }

                    NCWord.Range wordPrevRange = null;
                    // The direction test uses ToString, which for OCX fields is the control's
                    // Name. Names containing CheckBox or Radio read the following range.
                    if (!ToString().Contains("CheckBox") && !ToString().Contains("Radio"))
                        wordPrevRange = MSWordUtility.GetPreviousRange(WordOCXField.InlineShape.Range);
                    else
                        wordPrevRange = MSWordUtility.GetNextRange(WordOCXField.InlineShape.Range);

                    if (wordPrevRange != null)
                        return StringUtility.GetReadableString(wordPrevRange.Text).Trim();
                    else
                        return "";
                }
                else return helpText;
            }
            // Writes the value into the document (as the form field's StatusText or the content
            // control's Title) and into the cache. For an OCX field it is kept only in the cache.
            set
            {
                if (WordField != null)
                    WordField.StatusText = value;
                if (WordCC != null)
                    WordCC.Title = value;
                helpText = value;
            }
        }

        /// <summary>
        /// OCX controls report their own Width and Height. The unboxing casts require both
        /// properties to come back boxed as float, or they throw.
        /// </summary>
        public void calculateFormSize()
        {
            if (WordOCXField != null)
            {
                var propVar = WordOCXField.GetType().InvokeMember(
                                                                   "Width",
                                                                   System.Reflection.BindingFlags.GetProperty,
                                                                   null,
                                                                   WordOCXField.OLEFormat.Object,
                                                                   null);
                Width = (float)propVar;

                propVar = WordOCXField.GetType().InvokeMember(
                                                               "Height",
                                                               System.Reflection.BindingFlags.GetProperty,
                                                               null,
                                                               WordOCXField.OLEFormat.Object,
                                                               null);
                Height = (float)propVar;
            }
            else if (WordCC != null)
                calculateCCSize();
            else if (WordField != null)
                calculateWordFieldSize();            
        }

        /// <summary>
        /// Width runs from the left edge of the control's first character to a right boundary. That
        /// boundary is the next character on the same line, the right edge of the containing table
        /// cell, or the extent of the containing column. Height is the first character's bottom
        /// minus its top.
        /// </summary>
        protected void calculateCCSize()
        {
            float left = -1.0f;
            float top = 0;
            float right = -1.0f;
            float rigthmost = -1.0f;
            float bottom = 0;
            float nextLeft;
            float nextRight;
            float nextTop;
            float nextBottom;
            bool isInTableCell = false;
            bool isNextInTableCell = false;
            TableInformation table = null;
            // Coordinates of the control's first character give left, right, top and bottom.
            MSWordUtility.GetCharacterLeftAndRight(WordCC.Range, WordCC.Range.Start,
                                        out left, out right, false);
            MSWordUtility.GetCharacterTopAndBottom(WordCC.Range, WordCC.Range.Start,
                                        out top, out bottom, false);

            object endRang;
            object endOfNextRange;
            // Builds a window of up to three characters after the control, clamped to the document
            // end, to inspect what follows it.
            int end = WordCC.Range.End + 3;
            if (end > MSWordUtility.DocumentRangeEnd)
                end = MSWordUtility.DocumentRangeEnd;
            endOfNextRange = end;
            endRang = WordCC.Range.End;

            NCWord.Range rangeNext = WordCC.Range;
            NCWord.Range rangeAfterNext = rangeNext.Document.Range(ref endRang, ref endOfNextRange);
            // The following character is measured one position past the control's end, again
            // clamped to the document end.
            end = rangeNext.End + 1;
            if (end > MSWordUtility.DocumentRangeEnd)
                end = MSWordUtility.DocumentRangeEnd;
            MSWordUtility.GetCharacterTopAndBottom(rangeAfterNext, end,
                                        out nextTop, out nextBottom, false);
            MSWordUtility.GetCharacterLeftAndRight(rangeAfterNext, end,
                                        out nextLeft, out nextRight, false);
            // Until a better boundary is found, the following character's right edge is the
            // default.
            rigthmost = nextRight;

            int tableIndex = 0;
            NCWord.Rectangle rect = null;
            // Finds out whether the control sits in a table. If it does, the range's first table
            // is loaded so its cell positions can be used below.
            MSWordUtility.GetTextRectangleForRange(WordConverter.WDoc, rangeNext, out tableIndex, out rect, false);
            if (tableIndex > 0 && rect != null)
            {
                if (TableUtility.IsTableRange(tableIndex, rect, rangeNext))
                {
                    isInTableCell = true;
                    try
                    {
                        var wordTable = rangeNext.Tables[1];
                        table = TableUtility.LoadTable(tableIndex, rect, wordTable, wordTable.Range, false, 1, 1);
                    }
                    finally
                    {
                        // The status event is raised with -1, -1 and null whether LoadTable
                        // succeeds or throws.
                        Globals.StatusEvent?.Invoke(-1, -1, null);
                    }
                }
            }

            if (rangeAfterNext != null)
            {
                // The window must hold at least two characters before its first character is
                // inspected.
                if (rangeAfterNext.Characters != null && rangeAfterNext.Characters.Count > 1)
                {
                    #region filter some strange chars
                    string chars = rangeAfterNext.Characters[1].Text;
                    if (chars == null)
                        chars = rangeAfterNext.Text;
                    if (chars != null && chars.Length > 0)
                    {
                        // A cell-end mark (\a), carriage return, line feed or form feed right
                        // after the control means nothing follows on the line. rigthmost becomes
                        // -1, so the same-line test below fails.
                        if (chars.StartsWith("\a") || chars.StartsWith("\r") || chars.StartsWith("\n") || chars.StartsWith("\f"))
                        {
                            rigthmost = -1f;
                        }
                        else
                        {
                            // Otherwise the next character's left edge becomes the boundary, but
                            // only when it lies to the right of the control's start.
                            if (nextLeft > left)
                                rigthmost = nextLeft;
                        }
                    }
                    #endregion
                }
            }

            // Repeats the table check for the window after the control, to learn whether the next
            // text is also in a table.
            MSWordUtility.GetTextRectangleForRange(WordConverter.WDoc, rangeAfterNext, out tableIndex, out rect, false);
            if (tableIndex > 0 && rect != null)
            {
                if (TableUtility.IsTableRange(tableIndex, rect, rangeAfterNext))
                {
                    isNextInTableCell = true;
                }
            }


            // Same-line case: top or bottom match and the boundary lies right of a valid start.
            // For example, a start left of 100 with the next text at 220 gives a Width of 120.
            if ((top == nextTop || bottom == nextBottom) &&
                (left != rigthmost && left >= 0) &&
                rigthmost > left)
            {
                // When the control and the next text share a cell (same row and column), the gap
                // to the next text is the width. Any COM error while reading cells falls through
                // to the later cases.
                if (isNextInTableCell & isInTableCell)
                {
                    try
                    {
                        NCWord.Cell cell1 = WordCC.Range.Cells[1];
                        NCWord.Cell cell2 = rangeAfterNext.Cells[1];

                        if (cell1 != null && cell2 != null)
                        {
                            if (cell1.ColumnIndex == cell2.ColumnIndex && cell1.RowIndex == cell2.RowIndex)
                            {
                                Width = rigthmost - left;
                                Height = bottom - top;
                                return;
                            }
                        }
                    }
                    catch { }
                }
                // Otherwise a control inside a table extends to its cell's RightPosition as
                // recorded by the loaded TableInformation.
                if (isInTableCell)
                {
                    NCWord.Cell cell1 = WordCC.Range.Cells[1];
                    if (cell1 != null)
                    {
                        var cell = table.GetCellInformation(cell1);
                        if (cell != null)
                        {
                            Width = cell.RightPosition - left;
                            Height = bottom - top;
                            return;
                        }
                    }
                }
                Width = rigthmost - left;
                Height = bottom - top;
            }
            else
            {
                // Not on the same line as following text. The cell edge is tried first, then the
                // column extent.
                if (isInTableCell)
                {
                    NCWord.Cell cell1 = WordCC.Range.Cells[1];
                    if (cell1 != null)
                    {
                        var cell = table.GetCellInformation(cell1);
                        if (cell != null)
                        {
                            Width = cell.RightPosition - left;
                            Height = bottom - top;
                            return;
                        }
                    }
                }

                // Outside tables, the right edge of the containing text column is used. A negative
                // result falls back to the next character's right edge.
                rigthmost = MSWordUtility.getExtentOfContainingColumn(WordCC.Range);
                if (rigthmost < 0)
                    rigthmost = nextRight;

                Width = rigthmost - left;
                Height = bottom - top;
            }
        }

        /// <summary>
        /// Get beginning of next range, disregarding white space but taking line ends into account
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        protected float getBeginingOfNextRange(NCWord.Range range)
        {
            // Walks forward from the range end one position at a time, skipping spaces and tabs.
            // It returns the next visible character's left edge minus 10. It returns -1 when a
            // line break or form feed comes first, when the document end is reached, or when the
            // result would be negative. For example, next text at left 180 returns 170.
            NCWord.Range nextRange = range;
            float nextLeft;
            float nextRight;
            float nextTop;
            float nextBottom;
            object endRang;
            object endOfNextRange;
            int end1 = range.End;
            int start = end1;
            int end = range.End + 3;
            if (end >= MSWordUtility.DocumentRangeEnd)
                end = MSWordUtility.DocumentRangeEnd;
            endOfNextRange = end;
            endRang = range.End;

            while(true)
            {
                // Each pass rebuilds the window from endRang to endOfNextRange. Both advance by
                // one for every skipped blank.
                nextRange = nextRange.Document.Range(ref endRang, ref endOfNextRange);

                // Measures the character at start. After blanks are skipped, this is the first
                // non-blank position.
                MSWordUtility.GetCharacterTopAndBottom(nextRange, start, out nextTop, out nextBottom, false);
                MSWordUtility.GetCharacterLeftAndRight(nextRange, start, out nextLeft, out nextRight, false);

                if (nextRange != null)
                {
                    if (nextRange.Characters != null && nextRange.Characters.Count >= 1)
                    {
                        #region filter some strange chars
                        string chars = nextRange.Characters[1].Text;
                        if (chars != null)
                        {
                            if (chars.Length > 0)
                            {
                                if (chars.StartsWith("\r") || chars.StartsWith("\n") || chars.StartsWith("\f"))
                                {
                                    // A line break or form feed means no text follows on this
                                    // line, so -1 is returned as the "no boundary" marker.
                                    nextLeft = -1f;
                                    break; // we found the max extent because of line break
                                }
                                else if (chars.StartsWith(" ") || chars.StartsWith("\t"))
                                {
                                    // A space or tab is skipped by moving both window ends one
                                    // position right. Reaching the document end returns -1.
                                    start++;
                                    if (start >= MSWordUtility.DocumentRangeEnd)
                                        return -1f;
                                    endRang = start;
                                    end++;
                                    if (end >= MSWordUtility.DocumentRangeEnd)
                                        end = MSWordUtility.DocumentRangeEnd;
                                    endOfNextRange = end;
                                    continue;
                                }
                                else
                                {
                                    // The boundary is placed 10 units left of the next character's
                                    // left edge. Values below 0 become -1.
                                    nextLeft -= 10;
                                    if (nextLeft < 0)
                                        nextLeft = -1f;
                                    break;
                                }
                            }
                        }
                        #endregion
                    }
                }

                // If the window end has reached the document end without a decision, there is no
                // boundary.
                if (end >= MSWordUtility.DocumentRangeEnd)
                    return -1f;
            }

            return nextLeft;
        }

        /// <summary>
        /// Uses the same measuring scheme as calculateCCSize, but for legacy form fields. The
        /// boundary comes from getBeginingOfNextRange, every height gets 3 added, and cell-based
        /// widths get 3 taken off.
        /// </summary>
        protected void calculateWordFieldSize()
        {
            float left = -1.0f;
            float top = 0;
            float right = -1.0f;
            float rigthmost = -1.0f;
            float bottom = 0;
            float nextLeft;
            float nextRight;
            float nextTop;
            float nextBottom;
            bool isInTableCell = false;
            bool isNextInTableCell = false;
            TableInformation table = null;
            NCWord.Range range = WordField.Range;
            int start = range.Start;
            int end1 = range.End;
            MSWordUtility.GetCharacterLeftAndRight(range, start, out left, out right, false);
            MSWordUtility.GetCharacterTopAndBottom(range, start, out top, out bottom, false);

            object endRang;
            object endOfNextRange;
            int end = range.End + 3;
            if (end >= MSWordUtility.DocumentRangeEnd)
                end = MSWordUtility.DocumentRangeEnd;
            endOfNextRange = end;
            endRang = end1;

            // Unlike the content-control path, the following character is measured at the field's
            // end position itself rather than one past it.
            NCWord.Range rangeAfterNext = range.Document.Range(ref endRang, ref endOfNextRange);
            end = end1;
            MSWordUtility.GetCharacterTopAndBottom(rangeAfterNext, end, out nextTop, out nextBottom, false);
            MSWordUtility.GetCharacterLeftAndRight(rangeAfterNext, end, out nextLeft, out nextRight, false);
            rigthmost = nextRight;

            int tableIndex = 0;
            NCWord.Rectangle rect = null;
            MSWordUtility.GetTextRectangleForRange(WordConverter.WDoc, range, out tableIndex, out rect, false);
            if (tableIndex > 0 && rect != null)
            {
                if (TableUtility.IsTableRange(tableIndex, rect, range))
                {
                    isInTableCell = true;

                    try
                    {
                        var wordTable = range.Tables[1];
                        table = TableUtility.LoadTable(tableIndex, rect, wordTable, wordTable.Range, false, 1, 1);
                    }
                    finally
                    {
                        Globals.StatusEvent?.Invoke(-1, -1, null);
                    }

                }
            }

            #region find end of cell of span
            if (rangeAfterNext != null)
            {
                // Whenever the window exists, the next-character right edge is replaced by the
                // blank-skipping boundary from getBeginingOfNextRange. That boundary can be -1.
                rigthmost = getBeginingOfNextRange(range);
            }
            #endregion

            MSWordUtility.GetTextRectangleForRange(WordConverter.WDoc, rangeAfterNext, out tableIndex, out rect, false);
            if (tableIndex > 0 && rect != null)
            {
                if (TableUtility.IsTableRange(tableIndex, rect, rangeAfterNext))
                {
                    isNextInTableCell = true;
                }
            }
            // For example, a left of 100, a boundary of 170, a top of 300 and a bottom of 312 give
            // a Width of 70 and a Height of 15.
            if ((top == nextTop || bottom == nextBottom) && (left != rigthmost && left >= 0) && rigthmost > left)
            {
                if (isNextInTableCell & isInTableCell)
                {
                    try
                    {
                        NCWord.Cell cell1 = range.Cells[1];
                        NCWord.Cell cell2 = rangeAfterNext.Cells[1];

                        if (cell1 != null && cell2 != null)
                        {
                            if (cell1.ColumnIndex == cell2.ColumnIndex && cell1.RowIndex == cell2.RowIndex)
                            {
                                Width = rigthmost - left;
                                // The fixed 3 added to every height here is the difference from
                                // the content-control measurement.
                                Height = bottom - top + 3;
                                return;
                            }
                        }
                    }
                    catch { }
                }
                if (isInTableCell)
                {
                    NCWord.Cell cell1 = range.Cells[1];
                    if (cell1 != null)
                    {
                        var cell = table.GetCellInformation(cell1);
                        if (cell != null)
                        {
                            // For a field in a table, the width runs to the cell's RightPosition
                            // less 3.
                            Width = cell.RightPosition - left - 3;
                            Height = bottom - top + 3;
                            return;
                        }
                    }
                }
                Width = rigthmost - left;
                Height = bottom - top + 3;
            }
            else
            {
                if (isInTableCell)
                {
                    NCWord.Cell cell1 = range.Cells[1];
                    if (cell1 != null)
                    {
                        var cell = table.GetCellInformation(cell1);
                        if (cell != null)
                        {
                            // In this branch the width runs to the cell's Right value less 3, not
                            // its RightPosition.
                            Width = cell.Right - left - 3;
                            Height = bottom - top + 3;
                            return;
                        }
                    }
                }
                rigthmost = MSWordUtility.getExtentOfContainingColumn(range);
                // Only a column extent of exactly -1 falls back to the next character's right
                // edge.
                if (rigthmost == -1)
                    rigthmost = nextRight;
                Width = rigthmost - left;
                Height = bottom - top + 3;
            }
        }
        /// <summary>
        /// Builds a display name. For an OCX field it is the control's Name. Otherwise it is the
        /// type name without its wdContentControl or wdFieldForm prefix, plus the start position,
        /// for example Text.152.
        /// </summary>
        public override string ToString()
        {
            try
            {
                var sb = new StringBuilder();

                if(WordOCXField != null)
                {
                    var objName = WordOCXField.GetType().InvokeMember("Name",
                        System.Reflection.BindingFlags.GetProperty, null, WordOCXField.OLEFormat.Object, null);
                    string name = objName as string;
                    if(name != null)
                        sb.Append(name);
                }
                else if (WordCC != null)
                {
                    var ccType = WordCC.Type.ToString();
                    if (ccType.StartsWith("wdContentControl"))
                        ccType = ccType.Substring("wdContentControl".Length);

                    // A content control without a range is identified by its ID instead of its
                    // start position.
                    sb.Append(ccType).Append('.')
                      .Append(WordCC.Range != null ? WordCC.Range.Start.ToString() : WordCC.ID);
                }
                else if (WordField != null)
                {
                    var fieldType = WordField.Type.ToString();
                    if (fieldType.StartsWith("wdFieldForm"))
                        fieldType = fieldType.Substring("wdFieldForm".Length);

                    sb.Append(fieldType);
                    if (WordField.Range != null)
                        sb.Append('.').Append(WordField.Range.Start);
                }

                // An empty result, such as an OCX control whose Name is not a string, becomes the
                // localized no-name message.
                return sb.Length > 0 ? sb.ToString() : ResourceManager.GetString("MSG_FIELD_NO_NAME");
            }
            catch (Exception ex)
            {
                // Any exception yields the no-name message, and only access violations are logged.
                if(ex is AccessViolationException)
                    ErrorLogger.LogException(ex);
                return ResourceManager.GetString("MSG_FIELD_NO_NAME");
            }
        }
        /// <summary>
        /// locates field in Word window
        /// </summary>
        public void Select()
        {
            // Selection happens only when ScreenReaderMode is something other than No.
            if (Utilities.ScreenReaderMode == PropertiesForm.enYesNo.No)
                return;

            try
            {
                if (WordField != null)
                    WordField.Select();
                else if (WordCC != null)
                    WordCC.Range.Select();
                else if(WordOCXField != null)
                {
                    // For OCX fields, a collapsed selection is placed at the end of the field's
                    // Result range.
                    object endRang = WordOCXField.Result.End;
                    WordConverter.WDoc.Range(ref endRang, ref endRang).Select();
                }
            }
            catch (Exception ex)
            {
                // Selection failures are logged and not rethrown.
                ErrorLogger.LogException(ex);
            }
        }
    }
}
