/*
 * Measures where Word content sits on the page through Word's interop object model: shape bounding
 * boxes, single-character positions, and range extents built mainly from the first and last
 * characters. Positions come from Word's page-relative position queries, while character widths
 * are estimated separately by measuring the text with System.Drawing in the character's font. The
 * range methods measure the first character, drop a trailing line break or cell mark from the
 * last, and then widen the result with a table cell width or interior characters. Several methods
 * release the character ranges they take from Word collections through ComCleanup.
 * GetIndexOfPageChange finds where a range crosses onto a later page by a binary search over its
 * characters.
 */
using System;
using System.Linq;
using System.Xml;
using GarsaNex.PAW.Common;
using Microsoft.Office.Interop.Word;
using System.Runtime.InteropServices;
using log4net;

public static class Utility
{
    public static BoundingBox GetShapeBoundingBox(InlineShape inlineshape)
    {
        Range range = inlineshape.Range;
        // Two stored meta attributes give an explicit left and top. A null or "0" value falls back
        // to Word's page-relative position of the shape's range.
        string leftStr = inlineshape.GetMetaAtt((enMetaTags)22);
        string topStr = inlineshape.GetMetaAtt((enMetaTags)23);
        float left = leftStr        != "0" && leftStr != null ? float.Parse(leftStr)             : (float)range.Information[WdInformation.wdHorizontalPositionRelativeToPage];
        float top  = topStr != "0" && topStr  != null ? float.Parse(topStr)             : (float)range.Information[WdInformation.wdVerticalPositionRelativeToPage  ];
        float width = inlineshape.Width;
        float height = inlineshape.Height;

        try
        {
            // A box that overruns the page's right edge is moved left by its own width when that
            // keeps left positive. For example, with page width 612, left 580 and width 50, 630
            // exceeds 612 and 580 exceeds 50, so left becomes 530. Errors reading page setup are
            // swallowed and leave left unchanged.
            if (range.PageSetup.PageWidth < left + width && left > width) left -= width;
        }
        catch { }

        return new BoundingBox(left, top, left + width, top + height);
    }

    /// <summary>
    /// When only one character is left to measure after trimming a trailing mark, the range methods
    /// reuse the first character's result instead of querying Word again.
    /// </summary>
    public static bool UsePositionQueryReuse = true;

    /// <summary>
    /// All outputs stay -1 when the range is null or charIndex is past the last character.
    /// charIndex is 1-based as in Word's Characters collection. The count is handed to both helpers
    /// so they don't recount. pageNumber is the page of the range's active end, not of the measured
    /// character.
    /// </summary>
    public static void GetCharacterCoordinates(Range range, int charIndex, out float left, out float right, out float top, out float bottom, out int pageNumber)
    {
        bottom = top = right = left = -1;
        pageNumber = -1;

        if (range == null || range.Characters.Count < charIndex) return;

        Characters characters = range.Characters;
        int count = characters.Count;
        if (count < charIndex) return;

        GetCharacterLeftAndRight(range, charIndex, count, out left, out right);
        GetCharacterTopAndBottom(range, charIndex, count, out top, out bottom);
        pageNumber = range[WdInformation.wdActiveEndPageNumber];
    }

    public static void GetCharacterTopAndBottom(Range range, int charIndex, out float top, out float bottom) =>
        GetCharacterTopAndBottom(range, charIndex, -1, out top, out bottom);

    /// <summary>
    /// A negative cachedCount makes the method count the characters itself. Bottom is top plus the
    /// font size in points: top 100 with 12 pt text gives bottom 112. On an early return both stay
    /// -1.
    /// </summary>
    private static void GetCharacterTopAndBottom(Range range, int charIndex, int cachedCount, out float top, out float bottom)
    {
        top = bottom = -1f;

        if (range == null) return;

        int count = cachedCount >= 0 ? cachedCount : range.Characters.Count;
        if (count < charIndex) return;

        var currentRange = range.Characters[charIndex];
        try {
            top = (float)currentRange[WdInformation.wdVerticalPositionRelativeToPage];
            bottom = top + currentRange.Font.Size;
        } finally {
            GarsaNex.PAW.Converters.Word.ComCleanup.ReleaseComObject(currentRange);
        }
    }

    /// <summary>
    /// Empty or null text gives 0 without querying Word. Otherwise the first character's page
    /// position is returned; GetRangeTop does the same vertically.
    /// </summary>
    public static float GetRangeLeft(Range range)
    {
        string rangeText = range.Text;
        return String.IsNullOrEmpty(rangeText) ? 0f : (float)range.Characters[1][WdInformation.wdHorizontalPositionRelativeToPage];
    }

    public static float GetRangeTop(Range range)
    {
        string  rangeText = range.Text;
        return String.IsNullOrEmpty(rangeText) ? 0f : (float)range.Characters[1][WdInformation.wdVerticalPositionRelativeToPage];
    }

    public static void GetCharacterLeftAndRight(Range range, int charIndex, out float left, out float right) =>
        GetCharacterLeftAndRight(range, charIndex, -1, out left, out right);

    /// <summary>
    /// Unlike the top/bottom helper, a skipped measurement leaves 0 rather than -1. Right is left
    /// plus a width estimated by GetStringWidth, not a position reported by Word.
    /// </summary>
    private static void GetCharacterLeftAndRight(Range range, int charIndex, int cachedCount, out float left, out float right)
    {
        left = right = 0f;

        if (range == null) return;

        int count = cachedCount >= 0 ? cachedCount : range.Characters.Count;
        if (count < charIndex) return;

        var currentRange = range.Characters[charIndex];
        try {
            string currentCharacter = currentRange.Text;
            left = (float)currentRange[WdInformation.wdHorizontalPositionRelativeToPage];
            Font font = currentRange.Font;
            right = left + GetStringWidth(font, currentCharacter);
        } finally {
            GarsaNex.PAW.Converters.Word.ComCleanup.ReleaseComObject(currentRange);
        }
    }

    public static float GetStringWidth(Font font, string str)
    {
        float ans;
        try
        {
            string name = font.Name;
            float size = font.Size;
            // The text is measured with a GDI+ font of the same name and size on a throwaway 1×1
            // bitmap.
            using (System.Drawing.Bitmap image = new System.Drawing.Bitmap(1, 1))
            using (System.Drawing.Graphics graphic = System.Drawing.Graphics.FromImage(image))
            using (System.Drawing.Font measureFont = new System.Drawing.Font(name, size, System.Drawing.GraphicsUnit.Point))
            {
                graphic.PageUnit = System.Drawing.GraphicsUnit.Point;

                // The measured width is scaled by 72/300, so a measured 30 becomes 7.2.
                ans = graphic.MeasureString(str, measureFont).Width * 72 / 300;
            }

        }
        catch (Exception e)
        {
            // If reading the font or measuring throws, the font size in points stands in for the
            // width.
            ans = font.Size;
        }
        return ans;
    }

    /// <summary>
    /// The first and last characters set the vertical extent, and interior characters are not
    /// checked. A last character holding "\n" or the cell mark (char 7) is skipped: five characters
    /// ending in a cell mark measure characters 1 and 4.
    /// </summary>
    public static void GetRangeTopAndBottom(Range range, out float top, out float bottom)
    {
        Characters chs = range.Characters;
        int num = chs.Count;
        GetCharacterTopAndBottom(range, 1, num, out float num2, out float num3);
        int num4 = num;
        if (num > 1)
        {
            Range range2   = chs[num];
            String text  = range2.Text;
            if (text.Contains("\n") || text.Contains(((char)7).ToString())) num4--;
        }
        float num5, num6;
        if (UsePositionQueryReuse && num4 == 1)
        {
            num5 = num2;
            num6 = num3;
        }
        else
        {
            GetCharacterTopAndBottom(range, num4, num, out num5, out num6);
        }
        top = Math.Min(num2, num5);
        bottom = Math.Max(num3, num6);
    }

    public static void GetRangeLeftAndRight(Range range, out float left, out float right) =>
        GetRangeLeftAndRight(range, out left, out right, false, 0f);

    public static void GetRangeLeftAndRight(Range range, out float left, out float right, float knownCellWidth) =>
        GetRangeLeftAndRight(range, out left, out right, true, knownCellWidth);

    /// <summary>
    /// Follows the same first/last pattern as GetRangeTopAndBottom, then widens the right edge.
    /// </summary>
    private static void GetRangeLeftAndRight(Range range, out float left, out float right, bool hasKnownCellWidth, float knownCellWidth)
    {
        Characters chs    = range.Characters;
        int    num   = chs.Count;
        GetCharacterLeftAndRight(range, 1, num, out float num2, out float num3);
        int num4 = num;
        if (num > 1)
        {
            Range range2 = chs[num];
            try {
                String text = range2.Text;
                if (text.Contains("\n") || text.Contains(((char)7).ToString())) num4--;
            } finally {
                GarsaNex.PAW.Converters.Word.ComCleanup.ReleaseComObject(range2);
            }
        }
        GarsaNex.PAW.Converters.Word.ComCleanup.ReleaseComObject(chs);
        float num5, num6;
        if (UsePositionQueryReuse && num4 == 1)
        {
            num5 = num2;
            num6 = num3;
        }
        else
        {
            GetCharacterLeftAndRight(range, num4, num, out num5, out num6);
        }
        right = Math.Max(num3, num6);
        left = Math.Min(num2, num5);
        if (hasKnownCellWidth)
        {
            // A known cell width sets a minimum right edge: left 72 with width 200 gives at least
            // 272.
            right = Math.Max(right, knownCellWidth + left);
        }
        else
        {
            try
            {
                // If getting or sizing the first cell throws, the catch scans interior characters
                // 2 to num4-1 instead. That scan therefore runs only when no cell width could be
                // used.
                Cell cell = range.Cells[1];
                try {
                    right = Math.Max(right, (float)cell.Width + left);
                } finally {
                    GarsaNex.PAW.Converters.Word.ComCleanup.ReleaseComObject(cell);
                }
            }
            catch
            {
                for (int i = 2; i < num4; i++)
                {
                    GetCharacterLeftAndRight(range, i, num, out float temp, out float temp2);
                    right = Math.Max(right, temp2);
                    left = Math.Min(left, temp);
                }
            }
        }
    }

    /// <summary>
    /// The last character measured is the range's last one, less a trailing "\n" or cell mark
    /// word. pageNumber ends up with the page of the last character queried.
    /// </summary>
    public static void GetRangeCoordinates(Range range, out float left, out float right, out float top, out float bottom, out int pageNumber)
    {
        Words words    = range.Words;
        int   numWords = words.Count;
        var numChars = range.Characters.Count;
        GetCharacterCoordinates(range, 1, out float lChar, out float rChar, out float tChar, out float bChar, out pageNumber);

        var numCharsToCheck = numChars;
        if (numChars > 1)
        {
            // The trailing-mark test reads the last word rather than the last character, and "\n"
            // must be that word's whole text.
            Range lastRange = words[numWords];
            var lastCharacter = lastRange.Text;
            if (lastCharacter.Equals("\n") || lastCharacter.Contains(((char)7).ToString())) numCharsToCheck--;
        }

        GetCharacterCoordinates(range, numCharsToCheck, out float lChar2, out float rChar2, out float tChar2, out float bChar2, out pageNumber);
        right = Math.Max(rChar, rChar2);
        left = Math.Min(lChar, lChar2);
        // Interior characters widen left and right only. Top and bottom come from the first and
        // last characters alone.
        for (int i = 2; i < numCharsToCheck; i++)
        {
            GetCharacterCoordinates(range, i, out float lCharTemp, out float rCharTemp, out float tCharTemp, out float bCharTemp, out pageNumber);
            right = Math.Max(right, rCharTemp);
            left = Math.Min(left, lCharTemp);
        }
        top = Math.Min(tChar, tChar2);
        bottom = Math.Max(bChar, bChar2);
    }

    /// <summary>
    /// Returns -1 when the range has at most one character or its last character is not on a later
    /// page than its first. Otherwise it returns the document position one before the first
    /// character the search finds past the first page. The search relies on page numbers not
    /// falling along the range.
    /// </summary>
    public static int GetIndexOfPageChange(String storyID, Range range)
    {
        Characters chs = range.Characters;
        int numChars = chs.Count;
        if (numChars <= 1) return -1;
        int firstCharPageNumber = chs[1][WdInformation.wdActiveEndPageNumber];
        int lastCharPageNumber = chs[numChars][WdInformation.wdActiveEndPageNumber];
        if (firstCharPageNumber < lastCharPageNumber)
        {
            int start = 2;
            do
            {
                // Each pass narrows the end to a probed character off the first page while start
                // moves past probes still on it. With ten characters and 1–6 on page 1, probes at
                // 6 and 8 give end 8. A probe at 7 then gives end 7 with start 7, the first
                // character on page 2.
                numChars = BinarySearch(chs,ref start, numChars,firstCharPageNumber);
            } while (start < numChars && numChars > 2);
            // Start is a document position. If the range begins at position 100 with one-position
            // characters, character 7 has Start 106 and the method returns 105.
            return chs[start].Start - 1;
        }
        return -1;
    }
    /// <summary>
    /// Probes the midpoint of start..end. While the probe is on the target page, start moves just
    /// past it and the search recurses into the upper half; otherwise the probe index is returned
    /// as the new end. Start is passed by ref so the caller sees how far it advanced, and start
    /// above end returns -1.
    /// </summary>
    private static int BinarySearch(Characters chs,ref int start, int end,int target)
    {
        if (start > end) return -1;
        int middle = (start + end) / 2;
        int pageNumber = chs[middle][WdInformation.wdActiveEndPageNumber];
        if(pageNumber == target)
        {
        start = middle = middle+1;
            if (start < end) middle = BinarySearch(chs, ref start, end, target);
        }
        return middle;
    }
}
