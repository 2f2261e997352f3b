/*
 * Captures a Word range as a snapshot: text, start, end and story type are read once in the
 * constructor. A duplicate range is kept for later selection. A trimmed readable copy of the text
 * backs ToString, so displaying the item makes no Word calls. Header and footer ranges get a label
 * in ToString and are never selected by Select.
 */
using DocumentFormat.OpenXml.Wordprocessing;
using System;
using System.Linq;
using System.Text;
using GarsaNex.PAW.Common;
using Wd = Microsoft.Office.Interop.Word;

namespace GarsaNex.PAW.Converters.Word
{
    public class RangeInfo
    {
        /// <summary>
        ///     Captured at construction so comparisons and ordering never re-read a possibly dead RCW.
        /// </summary>
        private readonly string _cachedText;

        public RangeInfo(Wd.Range range)
        {
            // Only the duplicate and cached-text reads are guarded, so a COM failure reading Text,
            // Start, End or StoryType reaches the caller.
            if (range == null) throw new ArgumentNullException(nameof(range));

            // Raw text as Word returns it, while _cachedText is the GetReadableString result
            // trimmed for display.
            RangeText = range.Text;
            Start = range.Start;
            End = range.End;
            StoryType = range.StoryType;

            // Keep a duplicate that outlives the caller's range.
            try { RangeObj = range.Duplicate; }
            catch (System.Runtime.InteropServices.COMException) { RangeObj = null; }

            // Cache the readable text, or an empty string if Word cannot supply it.
            try { _cachedText = StringUtility.GetReadableString(range.Text).Trim(); }
            catch (System.Runtime.InteropServices.COMException) { _cachedText = string.Empty; }
        }

        public int Start { get; }
        public int End { get; }
        public Wd.WdStoryType StoryType { get; }


        /// <summary>
        ///     Range Text
        /// </summary>
        public string RangeText { get; set; }


        /// <summary>
        ///     Range Reference
        /// </summary>
        public Wd.Range RangeObj { get; set; }


        /// <summary>
        /// True for the even-page, first-page and primary variants of both headers and footers, six
        /// story types in all.
        /// </summary>
        public bool IsHeaderOrFooter =>
            StoryType == Wd.WdStoryType.wdEvenPagesFooterStory || StoryType == Wd.WdStoryType.wdEvenPagesHeaderStory
                || StoryType == Wd.WdStoryType.wdFirstPageFooterStory || StoryType == Wd.WdStoryType.wdFirstPageHeaderStory
                || StoryType == Wd.WdStoryType.wdPrimaryFooterStory || StoryType == Wd.WdStoryType.wdPrimaryHeaderStory;


        public override string ToString()
        {
            var headerFooter = "";
            if (IsHeaderOrFooter)
            {
                if (StoryType == Wd.WdStoryType.wdPrimaryHeaderStory || StoryType == Wd.WdStoryType.wdFirstPageHeaderStory
                        || StoryType == Wd.WdStoryType.wdEvenPagesHeaderStory)
                    headerFooter = ResourceManager.GetString("MSG_HEADER");
                else headerFooter = ResourceManager.GetString("MSG_FOOTER");
            }

            // No Word calls here: only the cached text is used.
            var rangeText = _cachedText;
            // Empty text shows the MSG_NO_TEXT resource in braces; text over 100 characters
            // becomes its first 96 plus "...", e.g. 150 characters shown as 99, while exactly 100
            // is kept whole.
            if (string.IsNullOrEmpty(rangeText))
                rangeText = "{" + ResourceManager.GetString("MSG_NO_TEXT") + "}";
            else if (rangeText.Length > 100) rangeText = rangeText.Substring(0, 96) + "...";

            return headerFooter + rangeText;
        }


        public void Select()
        {
            try
            {
                if (RangeObj == null)
                    return;

                // The live duplicate's story type is checked; header and footer ranges are left
                // unselected, and any exception is logged instead of thrown.
                switch (RangeObj.StoryType)
                {
                    case Wd.WdStoryType.wdEvenPagesFooterStory:
                    case Wd.WdStoryType.wdEvenPagesHeaderStory:
                    case Wd.WdStoryType.wdFirstPageFooterStory:
                    case Wd.WdStoryType.wdFirstPageHeaderStory:
                    case Wd.WdStoryType.wdPrimaryFooterStory:
                    case Wd.WdStoryType.wdPrimaryHeaderStory:
                        break;
                    default:
                        RangeObj.Select();
                        break;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
            }
        }
    }
}
