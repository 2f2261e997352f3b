/*
 * Describes one stretch of a Word document's text and can select it in the active Word document;
 * the stored data is section, paragraph, run and text indices, character offsets, story type and a
 * cleaned, trimmed copy of the text. Select first tries a style-aware search. That path works only
 * after SetStyleSearchInfo has supplied a style name, a search text, and the owner list with this
 * item's position in it. The number of matches in earlier list items decides which occurrence is
 * taken. If that path fails, a plain case-sensitive find may update Start and End, and the
 * Start..End range is then selected.
 */
using GarsaNex.PAW.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Word;



namespace GarsaNex.PAW.Converters.Word.OpenXMLProcessors
{
    public sealed class RangeInfoOpenXML
    {
        public WdStoryTypeOpenXML StoryType { get; }

        /// <summary>
        /// Derived from StoryType alone, so it can disagree with the separately set IsHeaderFooter
        /// flag.
        /// </summary>
        public bool IsHeaderOrFooter => StoryType == WdStoryTypeOpenXML.wdEvenPagesFooterStory ||
                                        StoryType == WdStoryTypeOpenXML.wdEvenPagesHeaderStory ||
                                        StoryType == WdStoryTypeOpenXML.wdFirstPageFooterStory ||
                                        StoryType == WdStoryTypeOpenXML.wdFirstPageHeaderStory ||
                                        StoryType == WdStoryTypeOpenXML.wdPrimaryFooterStory ||
                                        StoryType == WdStoryTypeOpenXML.wdPrimaryHeaderStory;


        /// <summary>
        /// Null when the normalized style text equals CachedText, so SearchText falls back to
        /// CachedText.
        /// </summary>
        private string _searchText;

        public string RangeText { get; set; }

        public Range RangeObj { get; set; }


        //OpenXML
        public string StyleName {  get; private set; }

        private string SearchText => _searchText ?? CachedText;

        /// <summary>
        /// While true, Select tries TrySelectByStyle before the plain text search.
        /// </summary>
        private static readonly bool UseStyleAwareSelect = true; 

        /// <summary>
        /// Without this call StyleName stays null and Select skips the style path; ownerIndex must
        /// be this item's position in ownerList, since it bounds the count of earlier matches.
        /// </summary>
        internal void SetStyleSearchInfo(string styleName, string textWithTabs, List<RangeInfoOpenXML> ownerList, int ownerIndex)
        {
            StyleName = styleName;

            // Tabs are kept but every other control character is dropped, then both ends are
            // trimmed, e.g. "\ta\tb\r" becomes "a\tb".
            StringBuilder sb = new StringBuilder(textWithTabs?.Length ?? 0);
            if (textWithTabs != null)
                foreach (char c in textWithTabs)
                    if (c == '\t' || !char.IsControl(c)) sb.Append(c);

            string normalized = sb.ToString().Trim();
            _searchText = (normalized == CachedText) ? null : normalized;

            _ownerList = ownerList;
            _ownerIndex = ownerIndex;
        }

        /// <summary>
        /// Counts non-overlapping ordinal matches, because the index jumps past each hit: "aaaa"
        /// with "aa" gives 2.
        /// </summary>
        private static int CountOccurrences(string text, string value)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(value)) return 0;
            int count = 0, idx = 0;
            while ((idx = text.IndexOf(value, idx, StringComparison.Ordinal)) >= 0)
            { count++; idx += value.Length; }
            return count;
        }

        private bool TrySelectByStyle(Document document)
        {
            string searchText = SearchText;
            if (string.IsNullOrEmpty(searchText) || string.IsNullOrEmpty(StyleName)) return false;

            string findValue = searchText;
            // Long text is cut to at most 255 characters, at the last space if it lies past index
            // 100, otherwise hard at 255.
            if (findValue.Length > 255)
            {
                int lastSpace = findValue.LastIndexOf(' ', 255);
                findValue = (lastSpace > 100 ? findValue.Substring(0, lastSpace) : findValue.Substring(0, 255)).Trim();
            }

            // If two earlier styled items each contain findValue once, occurrencesBefore is 2 and
            // the third match in document order is taken; items without a style name are not
            // counted.
            int occurrencesBefore = 0;
            if (_ownerList != null)
                for (int i = 0; i < _ownerIndex && i < _ownerList.Count; i++)
                {
                    var r = _ownerList[i];
                    if (r != null && r.StyleName != null)
                        occurrencesBefore += CountOccurrences(r.SearchText, findValue);
                }

            Range range = null;
            // Any exception yields false so Select falls back to the text search, and the range is
            // released either way.
            try
            {
                range = document.Content;
                var find = range.Find;
                find.ClearFormatting();
                // In Word find syntax ^ starts a special code, so a literal caret is doubled and a
                // tab is written as ^t.
                find.Text = findValue.Replace("^", "^^").Replace("\t", "^t");
                find.Forward = true;
                find.Wrap = WdFindWrap.wdFindStop;
                // With Format on, the style set below restricts matches to text in that style.
                find.Format = true;
                find.MatchCase = true;
                find.MatchWholeWord = false;
                find.MatchWildcards = false;
                object styleName = StyleName;
                find.set_Style(ref styleName);

                // Each successful Execute moves range onto the match; collapsing to its end makes
                // the next Execute search after it, and running out of matches first returns
                // false.
                for (int occ = 0; ; occ++)
                {
                    if (!find.Execute()) return false;
                    if (occ == occurrencesBefore) break;
                    object collapse = WdCollapseDirection.wdCollapseEnd;
                    range.Collapse(ref collapse);
                }

                // When the search text was truncated, the end is stretched to the end of the
                // match's first paragraph, excluding the paragraph mark; it is never shortened.
                if (findValue.Length < searchText.Length)
                {
                    var firstPara = range.Paragraphs[1].Range;
                    int paraEnd = firstPara.End - 1;
                    ComCleanup.ReleaseComObject(firstPara);
                    if (paraEnd > range.End) range.End = paraEnd;
                }

                // Storing the match offsets lets later offset-based selections hit the same text.
                Start = range.Start;
                End = range.End;
                range.Select();
                return true;
            }
            catch { return false; }
            finally { if (range != null) ComCleanup.ReleaseComObject(range); }
        }

        /// <summary>
        /// Exceptions are logged, not thrown; a successful style search returns early, otherwise
        /// the text search runs and the Start..End range is selected.
        /// </summary>
        public void Select()
        {
            try
            {
                Document doc = WordConverter.WordApp.ActiveDocument;
                if (doc == null) return;

                if (UseStyleAwareSelect && StyleName != null && TrySelectByStyle(doc)) return;
                else
                {
                    if (!string.IsNullOrEmpty(CachedText))
                    {
                        string findText = CachedText;
                        // Cuts at the last space, period or comma at or before index 255 if that
                        // lies past index 100, otherwise at 255 characters; e.g. a 300-character
                        // text with its last comma at 240 keeps the first 240.
                        if (findText.Length > 255)
                        {
                            int maxLength = Math.Min(255, findText.Length);
                            int lastSpace = findText.LastIndexOf(' ', maxLength);
                            int lastPeriod = findText.LastIndexOf('.', maxLength);
                            int lastComma = findText.LastIndexOf(',', maxLength);
                            int cutPoint = Math.Max(lastSpace, Math.Max(lastPeriod, lastComma));

                            if (cutPoint > 100)
                            {
                                findText = findText.Substring(0, cutPoint);
                            }
                            else
                            {
                                findText = findText.Substring(0, maxLength);
                            }

                            if (findText.EndsWith(" ") || findText.Contains("..."))
                            {
                                findText = findText.Trim();
                            }
                        }

                        Range searchRange = doc.Content;
                        Find find = searchRange.Find;
                        object findObj = findText;
                        object matchCase = true;
                        object matchWholeWord = false;
                        object matchWildcards = false;
                        object missing = Type.Missing;

                        // Passes the find text, case match on, whole-word and wildcards off, and
                        // leaves every other Find argument at its default.
                        if (find.Execute(ref findObj, ref matchCase, ref matchWholeWord,
                                       ref matchWildcards, missing, missing, missing,
                                       missing, missing, missing, missing, missing,
                                       missing, missing, missing))
                        {
                            string newRangeText = searchRange.Text;
                            // A hit is accepted only when its text and CachedText contain one
                            // another, as when a truncated search matches a prefix.
                            if (newRangeText.Contains(CachedText) || CachedText.Contains(newRangeText))
                            {
                                this.Start = searchRange.Start;

                                // For a truncated search the end comes from the full cached
                                // length, e.g. Start 1000 with a 300-character text gives End
                                // 1300.
                                if (findText.Length == CachedText.Length)
                                    this.End = searchRange.End;
                                else
                                    this.End = this.Start + CachedText.Length;
                            }
                        }

                        ComCleanup.ReleaseComObject(searchRange);
                    }


                    // Also runs when the find misses or CachedText is empty, so the stored offsets
                    // are selected as they stand.
                    object rangeStart = this.Start;
                    object rangeEnd = this.End;
                    Range range = doc.Range(ref rangeStart, ref rangeEnd);
                    range.Select();
                    ComCleanup.ReleaseComObject(range);
                }
                    
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
            }

        }



        public int SectionIndex { get; set; }
        public int ParagraphIndex { get; set; }
        public int RunIndex { get; set; }
        public int TextIndex { get; set; }
        /// <summary>
        /// Changed only by the constructors and the selection code.
        /// </summary>
        public int Start { get; private set; }
        public int End { get; private set; }

        /// <summary>
        /// Never null: missing input becomes an empty string.
        /// </summary>
        public string CachedText { get; }
        
        public bool IsHeaderFooter { get; set; }

        private List<RangeInfoOpenXML> _ownerList;
        /// <summary>
        /// Stays -1 with a null list until SetStyleSearchInfo runs, which makes occurrencesBefore
        /// 0.
        /// </summary>
        private int _ownerIndex = -1;




        /// <summary>
        /// Builds an entry from known offsets without a COM range, so RangeObj stays null.
        /// </summary>
        public RangeInfoOpenXML(int sectionIndex, int paragraphIndex, int runIndex, int textIndex, string text, 
                                 int rangeStart, int rangeEnd, bool isHeaderFooter, WdStoryTypeOpenXML storyType)
        {
            this.SectionIndex = sectionIndex;
            this.ParagraphIndex = paragraphIndex;
            this.RunIndex = runIndex;
            this.TextIndex = textIndex;

            this.Start = rangeStart;
            this.End = rangeEnd;
            this.StoryType = storyType;

            this.CachedText = StringUtility.GetReadableString(text)?.Trim() ?? string.Empty;
            this.RangeText = CachedText;
            this.IsHeaderFooter = isHeaderFooter;
        }
        /// <summary>
        /// Reads offsets, text and story type from the live range and keeps it in RangeObj;
        /// StoryType is converted by numeric value, and IsHeaderFooter stays false.
        /// </summary>
        public RangeInfoOpenXML(Range rangeCom)
        {
            this.RangeObj = rangeCom;
            this.Start = rangeCom.Start;
            this.End = rangeCom.End;
            this.StoryType = (WdStoryTypeOpenXML)rangeCom.StoryType;
            this.CachedText = StringUtility.GetReadableString(rangeCom.Text)?.Trim() ?? string.Empty;
            this.RangeText = CachedText;
        }


        /// <summary>
        /// Text longer than 100 characters shows its first 96 plus "...", so a 150-character text
        /// displays as 99 characters after any header prefix.
        /// </summary>
        public override string ToString()
        {
            string header = IsHeaderOrFooter ? ResourceManager.GetString("MSG_HEADER") : string.Empty;

            if (string.IsNullOrEmpty(CachedText)) return header + "{" + ResourceManager.GetString("MSG_NO_TEXT") + "}";
            return header + (CachedText.Length > 100 ? CachedText.Substring(0, 96) + "..." : CachedText);
        }
    }
}
