using System;
using System.Collections.Generic;
using System.Text;
using GarsaNex.PAW.Common;
using Wd = Microsoft.Office.Interop.Word;

namespace GarsaNex.PAW.Converters.Word
{
    /// <summary>
    /// Helpers that detect Word line numbering ("pleading" numbers) and split or render a range one
    /// numbered visual line at a time.
    /// </summary>
    public class PleadingUtility
    {
        //-------------------------------------------------------------
        //--------Methods for Pleading Detection or Mapping-----------
        //-------------------------------------------------------------


        public static bool IsEmptyRangeWithPleading(Wd.Range range, string rangeText)
        {
            try
            {
                if (!StringUtility.IsStringEmpty(rangeText))
                {
                    return false;
                }

                // Reached only when the text is empty, so the repeated emptiness check on the
                // return line is always true.
                var pleadingNumberForSingleLine = GetPleadingNumberForSingleLine(range);

                return pleadingNumberForSingleLine != null && StringUtility.IsStringEmpty(rangeText);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        ///     Returns the line number of the first character of the range when line numbering is active
        ///     in its section, otherwise null.
        /// </summary>
        public static int? GetPleadingNumberForSingleLine(Wd.Range lineRange)
        {
            if (lineRange == null || lineRange.Document == null)
            {
                return null;
            }

            // Only the first section of the range is checked, so a range that spans sections uses
            // that section's setting.
            var section = lineRange.Sections[1];
            var lineNumbering = section?.PageSetup?.LineNumbering;
            if (lineNumbering == null || lineNumbering.Active == 0)
            {
                return null;
            }

            var firstCharLineNumber = lineRange[Wd.WdInformation.wdFirstCharacterLineNumber];
            // Word returns a negative value or a non-int object when the number is unavailable;
            // both give null.
            if (firstCharLineNumber is int fcln && fcln > 0) return fcln;

            return null;
        }


        /// <summary>
        /// Returns true when a null range or a COM failure leaves the answer unknown, so callers
        /// scan rather than skip numbering.
        /// </summary>
        public static bool AnyLineNumberingActive(Wd.Range range)
        {
            try
            {
                if (range == null) return true;                        // unknown → assume true (safe: scan)
                var sections = range.Sections;
                int n = sections.Count;
                for (int i = 1; i <= n; i++)
                {
                    var ln = sections[i]?.PageSetup?.LineNumbering;
                    if (ln != null && ln.Active != 0) return true;
                }
                return false;
            }
            catch { return true; }                                     // probe failure → assume true (safe: scan)
        }


        public static List<Wd.Range> SplitRangeWithPleading_ByScan(Wd.Range inputRange)
        {
            var list = new List<Wd.Range>();
            if (inputRange == null || inputRange.Document == null)
            {
                // Returns a one-element list holding the input, which may be null, so callers
                // always get the original range back.
                list.Add(inputRange);
                return list;
            }

            var doc = inputRange.Document;
            int start = inputRange.Start;
            int end = inputRange.End;

            int pos = start;
            while (pos < end)
            {
                var lnAtStart = GetLineNumberAt(doc, pos);
                if (!lnAtStart.HasValue)
                {
                    // Stops at the first character without a line number, so text after it is not
                    // included in the list.
                    break; // not inside a pleading line
                }

                int lineEnd = FindEndOfVisualLine(doc, pos, end, lnAtStart.Value);
                // Guard: always make forward progress
                if (lineEnd <= pos) lineEnd = Math.Min(pos + 1, end);

                // Each sub-range is [pos, lineEnd), so consecutive entries cover the scanned text
                // without gaps or overlap.
                var sub = doc.Range(pos, lineEnd);
                list.Add(sub);
                pos = lineEnd;
            }

            return list;
        }

        public static string RenderRangeWithPleading_ByScan(Wd.Range inputRange, string sepBeforeNumber = " ")
        {
            if (inputRange == null || inputRange.Document == null) return string.Empty;

            var sb = new StringBuilder();
            var doc = inputRange.Document;
            int start = inputRange.Start;
            int end = inputRange.End;

            int pos = start;
            while (pos < end)
            {
                var lnAtStart = GetLineNumberAt(doc, pos);
                if (!lnAtStart.HasValue)
                {
                    break;
                }

                int lineEnd = FindEndOfVisualLine(doc, pos, end, lnAtStart.Value);
                // Ensures progress of at least one character, so a misread line number cannot
                // cause an endless loop.
                if (lineEnd <= pos) lineEnd = Math.Min(pos + 1, end);

                var lineRange = doc.Range(pos, lineEnd);

                // Read up to the line boundary; trim trailing CR, vertical tab and cell marks.
                string lineText = TrimWordLineEnders(lineRange.Text);

                var pleadingNumberForSingleLine = GetPleadingNumberForSingleLine(lineRange);
                if (pleadingNumberForSingleLine != null)
                    lineText += $"{sepBeforeNumber}{pleadingNumberForSingleLine}{sepBeforeNumber}";

                sb.AppendLine(lineText); // AppendLine adds CRLF
                pos = lineEnd;
            }

            return sb.ToString();
        }


        // Returns 1-based visual line number for the character at `pos`, or null if not in a pleading line.
        private static int? GetLineNumberAt(Wd.Document doc, int pos)
        {
            if (doc == null || doc.Content == null) return null;

            // Probes a single character; at or past the end of the document there is nothing to
            // probe, so null is returned.
            int safeTo = Math.Min(pos + 1, doc.Content.End);
            if (pos >= safeTo) return null; // out-of-range guard

            var r = doc.Range(pos, safeTo);
            var val = r[Wd.WdInformation.wdFirstCharacterLineNumber];
            if (val is int line && line > 0) return line;

            return null;
        }

        // Binary search for the end of the visual line that contains `start`
        private static int FindEndOfVisualLine(Wd.Document doc, int start, int maxEnd, int targetLineNo)
        {
            // We search for the largest 'mid' such that every position in [start+1..mid-1] is on targetLineNo
            int lo = start + 1;
            int hi = maxEnd;
            int bound = lo;

            while (lo <= hi)
            {
                int mid = lo + (hi - lo) / 2;

                // Check the last character just before 'mid' to judge if line still holds
                int p = Math.Max(start, mid - 1);
                var lnAtP = GetLineNumberAt(doc, p);
                // A gap in numbering ends the search with the best bound so far, even if later
                // characters are on the same line.
                if (!lnAtP.HasValue)
                {
                    // Character at p not in a pleading line → line ended before mid
                    break;
                }

                if (lnAtP.Value == targetLineNo)
                {
                    // Line extends at least to mid-1, try to extend further
                    bound = Math.Max(bound, mid);
                    lo = mid + 1;
                }
                else
                {
                    // Line ended before mid
                    hi = mid - 1;
                }
            }

            // We want an exclusive end. Typically that's 'bound' (if line extended to mid-1).
            return Math.Min(bound, maxEnd);
        }

        private static string TrimWordLineEnders(string s)
        {
            if (s == null) return string.Empty;
            // Remove trailing CR (\r), vertical tab (\v) and cell mark (\u0007).
            return s.TrimEnd('\r', '\u000B', '\u0007');
        }
    }
}
