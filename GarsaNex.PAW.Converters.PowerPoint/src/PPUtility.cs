/*
 * Reads a PowerPoint presentation through Office interop and collects tagging data for each slide
 * object. It rebuilds bulleted text as nested list trees and names their numbering kind, maps
 * tables into cell grids with merged-cell spans and header-aware spoken text, sorts shapes into
 * image, text, table or form field, and derives hashed IDs from slide and position data.
 * Per-object metadata such as PDF tag, reading order, alt text, artifact flag and header scope is
 * stored as attributes on child nodes of one custom XML part. That part is reached through xPAW
 * and each node is found by those IDs. Static caches are shared: TablesInfo, ListManager's list
 * set and listInfos. Reset clears the first two, so the next LoadTables or Lists call rebuilds
 * them from the open presentation.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using GarsaNex.PAW.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;

namespace GarsaNex.PAW.Converters.PowerPoint
{
    /// <summary>
    /// Static helper class. The nested types hold the list tree, the shape and form-field wrappers
    /// and the table model; every one of them reads the live interop objects and the shared custom
    /// XML part.
    /// </summary>
    public class PPUtility
    {
        /// <summary>
        /// Bullet code points that GetListNumberingType reports as "None". IsNoneSymbol checks them
        /// before the broad NoneSymbolRanges, and only after the Disc, Circle and Square tests have
        /// failed.
        /// </summary>
        private static readonly HashSet<int> NoneSingles = new HashSet<int>
        {
            10070, // ❖
            8254,  // ‾
            10003, 10004, 10005, 10006, 10060, // ✓✔✕✖❌
            9744, 9745, 9746, 9733, 9734,      // ☐☑☒★☆
            9650,  // ▲
            9660,  // ▼
            9654,  // ▶
            9664,  // ◀
            9670,  // ◆
            9671,  // ◇
            9672,  // ◈
            9674   // ◊
        };

        /// <summary>
        /// Inclusive (low, high) code point blocks tested by IsInAnyRange. Disc, Circle and Square
        /// are all tested first, so a symbol inside these blocks that also appears in one of those
        /// sets keeps the more specific kind. For example, 9679 falls inside the Geometric Shapes
        /// block but is in DiscCodes, so it returns "Disc". The two highest blocks lie above 65535,
        /// so they match only if the bullet character code is reported as a full code point.
        /// </summary>
        private static readonly (int a, int b)[] NoneSymbolRanges =
        {
            (8592, 8703),       // Arrows
            (9312, 9471),       // Enclosed Alphanumerics
            (9648, 9727),       // Geometric Shapes
            (9728, 9983),       // Misc Symbols
            (9984, 10175),      // Dingbats
            (10224, 10239),     // Supplemental Arrows-A
            (10496, 10623),     // Supplemental Arrows-B
            (11008, 11263),     // Misc Symbols and Arrows
            (127744, 128511),   // Miscellaneous Symbols and Pictographs
            (128640, 128767),   // Transport and Map Symbols
            (128768, 128895),   // Alchemical Symbols
            (128896, 129023),   // Geometric Shapes Extended
            (129024, 129279),   // Supplemental Arrows-C
            (129280, 129535),   // Supplemental Symbols and Pictographs
            (129536, 129647),   // Chess Symbols
            (129648, 129791)    // Symbols and Pictographs Extended-A
        };

        /// <summary>
        /// Individual square-looking bullets. They are checked together with SquareRanges after the
        /// Disc and Circle sets, so a code in both a square set and a disc or circle set is
        /// reported as the disc or circle. 11035 and 11036 also fall inside the last SquareRanges
        /// entry, and the duplicate changes no result.
        /// </summary>
        private static readonly HashSet<int> SquareSingles = new HashSet<int>
        {
            9209,   // ⏹
            11200,  // ⯀
            11787,  // ⸋
            11035,  // ⬛
            11036,  // ⬜
            10063,  // ❏
            10064,  // ❐
            10065,  // ❑
            128997, // 🟥
            128998, // 🟦
            128999, // 🟧
            129000, // 🟨
            129001, // 🟩
            129002, // 🟪
            129003  // 🟫
        };

        /// <summary>
        /// Inclusive ranges of square glyphs. The entry (9723, 9726) lies inside the Geometric
        /// Shapes block of NoneSymbolRanges, so those codes would be "None" if this test did not
        /// run first.
        /// </summary>
        private static readonly (int a, int b)[] SquareRanges =
        {
            (9632, 9647),   // Black Square, White Square, corners, slants
            (9723, 9726),   // Medium and medium small square variants
            (11034, 11038)  // ⬛⬜ set
        };

        /// <summary>
        /// White or hollow circle bullets, reported as "Circle". They are tested right after
        /// DiscCodes, and none of them appears in that set.
        /// </summary>
        private static readonly HashSet<int> CircleCodes = new HashSet<int>
        {
            9675,   // WHITE CIRCLE
            9711,   // LARGE CIRCLE
            9702,   // WHITE BULLET
            9900,   // MEDIUM SMALL WHITE CIRCLE
            11093,  // HEAVY LARGE CIRCLE
            11096,  // HEAVY CIRCLE
            9898,   // MEDIUM WHITE CIRCLE
            9678,   // BULLSEYE
            9673    // FISHEYE
        };

        /// <summary>
        /// Filled round bullets, tested before every other set. A code found here is reported as
        /// "Disc" even when it also lies inside a NoneSymbolRanges block.
        /// </summary>
        private static readonly HashSet<int> DiscCodes = new HashSet<int>
        {
            8226,   // •
            9210,   // ⏺
            9679,   // ●
            9899,   // ⚫
            11044,  // ⬤
            10625,  // ⦁
            8729,   // ∙
            9688,   // ◘
            128308, // 🔴
            128992, // 🟠
            128993, // 🟡
            128994, // 🟢
            128309, // 🔵
            128995, // 🟣
            128996  // 🟤
        };

        /// <summary>
        /// Six-digit uppercase hex RGB. The color helpers build their strings with "X2" formatting,
        /// which is also uppercase, so plain string equality works against this constant.
        /// </summary>
        private const string whiteColor = "FFFFFF";

        /// <summary>
        /// Shared registry of list snapshots, assigned from outside. While it is null, the helpers
        /// below add nothing and return false or null; they never create it themselves.
        /// </summary>
        public static List<ListInfo> listInfos { get; set; }
        /// <summary>
        /// Works out the numbering kind from the list's first paragraph and then stores the
        /// snapshot. GetListNumberingType runs before the null check in the overload, so a null
        /// listInfos still pays for that lookup.
        /// </summary>
        public static bool listInfos_Add(PPList list)
        {
            if (list == null || listInfos == null)
                return false;
            string _listNumbering = GetListNumberingType(list);
            return listInfos_Add(list, _listNumbering);
        }
        /// <summary>
        /// Records the list's character span, numbering, level and ObjectID, with -1 standing in
        /// for a missing slide number or shape id. Duplicates are not checked, so adding the same
        /// list twice leaves two equal entries.
        /// </summary>
        public static bool listInfos_Add(PPList list, string listNumbering)
        {
            if (list == null || listInfos == null)
                return false;
            listInfos.Add(new ListInfo() { Start = list.RangeStart, End = list.RangeEnd, ListNumbering = listNumbering, Level = list.Level, ObjectID = list.ObjectID, SlideNum = list.Slide == null ? -1 : list.Slide.SlideNumber, ShapeId = list.Shape == null ? -1 : list.Shape.Id });
            return true;
        }
        /// <summary>
        /// Finds the first stored snapshot whose span, level and ObjectID match. Slide and shape
        /// are compared only when the list has them, so a list without a slide matches entries with
        /// any SlideNum. Returns null when nothing matches.
        /// </summary>
        public static ListInfo listInfos_Get(PPList list)
        {
            if (list == null || listInfos == null)
                return null;
            return listInfos.FirstOrDefault(t => t.Start == list.RangeStart &&
                                                 t.End == list.RangeEnd &&
                                                 t.Level == list.Level &&
                                                 t.ObjectID == list.ObjectID &&
                                                 (list.Slide == null ? true : t.SlideNum == list.Slide.SlideNumber) &&
                                                 (list.Shape == null ? true : t.ShapeId == list.Shape.Id));
        }
        /// <summary>
        /// The result of List.Remove is ignored, so this returns true whenever both arguments are
        /// non-null, even if the entry was not in the list.
        /// </summary>
        public static bool listInfos_Remove(ListInfo listInfo)
        {
            if (listInfo == null || listInfos == null)
                return false;
            listInfos.Remove(listInfo);
            return true;
        }
        /// <summary>
        /// Linear scan with both bounds inclusive. For example, 9647 matches (9632, 9647) and 9648
        /// does not. An empty array returns false.
        /// </summary>
        private static bool IsInAnyRange(int ch, (int, int)[] ranges)
        {
            for (int i = 0; i < ranges.Length; i++)
                if (ch >= ranges[i].Item1 && ch <= ranges[i].Item2)
                    return true;
            return false;
        }

        /// <summary>
        /// Tests the single codes first and then the ranges. This is called last in
        /// GetListNumberingType, so it only decides codes that the Disc, Circle and Square tests
        /// let through.
        /// </summary>
        private static bool IsNoneSymbol(int ch)
        {
            if (NoneSingles.Contains(ch)) return true;
            if (IsInAnyRange(ch, NoneSymbolRanges)) return true;
            return false;
        }

        /// <summary>
        /// Returns one of "Disc", "Circle", "Square", "None", "Decimal", "LowerAlpha",
        /// "UpperAlpha", "LowerRoman" or "UpperRoman". It finds the paragraph holding the first
        /// list item. Unnumbered or Wingdings bullets are first classified by their character, and
        /// anything still unclassified falls through to the bullet style switch. The list must have
        /// at least one item with at least one object, or the index below throws.
        /// </summary>
        public static string GetListNumberingType(PPList list)
        {
            // Absolute character position of the first item's paragraph inside the shape's text.
            // The search below compares paragraph starts against it.
            int start = list.Items[0].Objects[0].Start;
            TextRange tr = null;
            int i = 0;
            //Find the paragraph contain the 1st list item
            do
            {
                // The loop ends only when a paragraph's Start equals start, so start must be the
                // start of a paragraph in this shape's text frame.
                tr = list.Shape.TextFrame.TextRange.Paragraphs(i++, 1);
            } while (tr.Start != start);
            string fontName = "";
            try
            {
                // Any of these interop reads may throw. The catch leaves fontName empty, which
                // then only skips the Wingdings branches.
                fontName = tr?.ParagraphFormat?.Bullet?.Font?.Name ?? "";
            }
            catch { /*The bullet font can throw in PowerPoint interop; fall back to an empty name*/}
            //Unnumbered bullets and Wingdings symbols are classified by their bullet character
            if (tr.ParagraphFormat.Bullet.Type == PpBulletType.ppBulletUnnumbered || fontName.StartsWith("Wingdings", StringComparison.OrdinalIgnoreCase))
            {
                // We have symbols from multiple fonts. Normalize a few Wingdings codes
                int code = tr?.ParagraphFormat?.Bullet?.Character ?? 0;
                // Codes not listed in the switch keep their raw value. The 8254 case leaves it
                // unchanged as well, because that code is already a Unicode point.
                int normalized = code;
                if (fontName.StartsWith("Wingdings", StringComparison.OrdinalIgnoreCase))
                {
                    // Maps Wingdings character slots to Unicode points so that the shared sets can
                    // classify them. For example, 113 becomes 10065, which is in SquareSingles, so
                    // the result is "Square".
                    switch (code)
                    {
                        case 113: normalized = 10065; break; // Wingdings "q" -> ❑
                        case 118: normalized = 10070; break; // Wingdings "v" -> ❖
                        case 251: normalized = 10006; break; // ✖
                        case 252: normalized = 10004; break; // ✔
                        case 253: normalized = 9746; break; // ☒
                        case 254: normalized = 9745; break; // ☑
                        case 8254: break; // already normalized
                    }
                }
                // Order of tests: Disc, then Circle, then Square, then None. If none of them
                // matches, control leaves this block and the style switch below decides the
                // result.
                if (DiscCodes.Contains(normalized)) return "Disc";
                if (CircleCodes.Contains(normalized)) return "Circle";
                if (IsInAnyRange(normalized, SquareRanges) || SquareSingles.Contains(normalized)) return "Square";
                if (IsNoneSymbol(normalized)) return "None";
            }
            // Decides numbered bullets, and any bullet character that the symbol tests did not
            // classify, by the paragraph's numbering style.
            switch (tr.ParagraphFormat.Bullet.Style)
            {
                // When the style reads as Arabic-period but the bullet is not numbered, the
                // character code decides. For example, an unnumbered bullet with code 111 is in
                // none of the symbol sets, falls through to here, and returns "Circle".
                case PpNumberedBulletStyle.ppBulletArabicPeriod:
                    //if type is not numbered then it is bulleted
                    if (tr.ParagraphFormat.Bullet.Type == PpBulletType.ppBulletNumbered)
                        return "Decimal";
                    // These codes are raw characters from the bullet's font, not Unicode points.
                    // Any code not listed gives "Disc".
                    switch (tr.ParagraphFormat.Bullet.Character)
                    {
                        //https://msdn.microsoft.com/en-us/vba/office-shared-vba-articles-about-visual-basic-for-applications/bulleted-list-character-values-text-only
                        case 111: return "Circle";
                        case 113: case 167: return "Square";
                        case 252: case 253: case 254:
                            return "None";
                        default:
                            return "Disc";
                    }
                // Lowercase letter styles, with either period or parenthesis punctuation.
                case PpNumberedBulletStyle.ppBulletAlphaLCPeriod:
                case PpNumberedBulletStyle.ppBulletAlphaLCParenBoth:
                case PpNumberedBulletStyle.ppBulletAlphaLCParenRight:
                    return "LowerAlpha";
                case PpNumberedBulletStyle.ppBulletAlphaUCPeriod:
                case PpNumberedBulletStyle.ppBulletAlphaUCParenBoth:
                case PpNumberedBulletStyle.ppBulletAlphaUCParenRight:
                    return "UpperAlpha";
                // Every digit-based style, in any script or punctuation form, collapses to
                // "Decimal", as do the Arabic, Hebrew and Hindi alphabetic-dash variants listed
                // here.
                case PpNumberedBulletStyle.ppBulletArabicParenRight:
                case PpNumberedBulletStyle.ppBulletArabicParenBoth:
                case PpNumberedBulletStyle.ppBulletArabicPlain:
                case PpNumberedBulletStyle.ppBulletArabicAlphaDash:
                case PpNumberedBulletStyle.ppBulletArabicAbjadDash:
                case PpNumberedBulletStyle.ppBulletHebrewAlphaDash:
                case PpNumberedBulletStyle.ppBulletArabicDBPlain:
                case PpNumberedBulletStyle.ppBulletArabicDBPeriod:
                case PpNumberedBulletStyle.ppBulletThaiNumPeriod:
                case PpNumberedBulletStyle.ppBulletThaiNumParenRight:
                case PpNumberedBulletStyle.ppBulletThaiNumParenBoth:
                case PpNumberedBulletStyle.ppBulletHindiAlphaPeriod:
                case PpNumberedBulletStyle.ppBulletHindiNumPeriod:
                case PpNumberedBulletStyle.ppBulletHindiNumParenRight:
                case PpNumberedBulletStyle.ppBulletHindiAlpha1Period:
                    return "Decimal";
                // Circled-number styles are reported as "Circle", not as a numbered kind.
                case PpNumberedBulletStyle.ppBulletCircleNumDBPlain:
                case PpNumberedBulletStyle.ppBulletCircleNumWDWhitePlain:
                case PpNumberedBulletStyle.ppBulletCircleNumWDBlackPlain:
                    return "Circle";
                // Kanji and Korean numbering, and the mixed, Chinese and Thai-alpha styles below,
                // have no matching kind here and give "None", just like the default.
                case PpNumberedBulletStyle.ppBulletKanjiKoreanPlain:
                case PpNumberedBulletStyle.ppBulletKanjiKoreanPeriod:
                case PpNumberedBulletStyle.ppBulletKanjiSimpChinDBPeriod:
                    return "None";
                case PpNumberedBulletStyle.ppBulletRomanLCParenBoth:
                case PpNumberedBulletStyle.ppBulletRomanLCParenRight:
                case PpNumberedBulletStyle.ppBulletRomanLCPeriod:
                    return "LowerRoman";
                case PpNumberedBulletStyle.ppBulletRomanUCPeriod:
                case PpNumberedBulletStyle.ppBulletRomanUCParenBoth:
                case PpNumberedBulletStyle.ppBulletRomanUCParenRight:
                    return "UpperRoman";
                case PpNumberedBulletStyle.ppBulletStyleMixed:
                case PpNumberedBulletStyle.ppBulletSimpChinPlain:
                case PpNumberedBulletStyle.ppBulletSimpChinPeriod:
                case PpNumberedBulletStyle.ppBulletTradChinPlain:
                case PpNumberedBulletStyle.ppBulletTradChinPeriod:
                case PpNumberedBulletStyle.ppBulletThaiAlphaPeriod:
                case PpNumberedBulletStyle.ppBulletThaiAlphaParenRight:
                case PpNumberedBulletStyle.ppBulletThaiAlphaParenBoth:
                    return "None";
                default:
                    return "None";
            }
        }

        /// <summary>
        /// Sets textColor to a six-digit hex RGB string, with black as the default. For each line,
        /// a color other than white replaces the current value, so the last non-white line wins; if
        /// every line is white, the result stays black. On an exception the error is logged and the
        /// value reached so far is kept.
        /// </summary>
        public static void GetTextColorForShape(Shape shape, out string textColor)
        {
            textColor = "000000"; // Default is black - In hex value
            if (shape != null && shape.OLEFormat != null)
            {
                try
                {
                    for (int i = 0; i < shape.TextFrame.TextRange.Lines(-1, -1).Count; i++)
                    {
                        // Color.FromArgb turns the Office RGB integer into a Color. Only the R, G
                        // and B bytes are used below, formatted as two hex digits each.
                        Color lineColor = Color.FromArgb(shape.TextFrame.TextRange.Lines(i, i).Font.Color.RGB);
                        string _text = shape.TextFrame.TextRange.Text;
                        string temp = lineColor.R.ToString("X2") + lineColor.G.ToString("X2") + lineColor.B.ToString("X2");
                        if (temp != whiteColor)
                        {
                            textColor = temp;
                        }
                        Color backColor = Color.FromArgb(shape.Fill.BackColor.RGB);
                    }
                }
                catch (Exception ex)
                {
                    ErrorLogger.LogException(ex);
                    return;
                }
            }
        }

        /// <summary>
        /// Returns true when any text line is white or has the same color as the shape's background
        /// fill. The background counts as white unless a visible fill is read. It returns false for
        /// a null shape, a shape without a text frame or text, text that is only whitespace, lines
        /// that cannot be read, or any failure inside the main try.
        /// </summary>
        public static bool CheckShapeContainsWhiteColor(Shape shape)
        {
            string fontColor = "000000"; // Default is black - In hex value
            string backgroundColor = whiteColor; // Default is white - In hex value
            if (shape == null || shape.OLEFormat == null)
            {
                return false;
            }
            // Both tri-states must be exactly msoTrue. A mixed value counts as no text here.
            if ((shape.HasTextFrame == Microsoft.Office.Core.MsoTriState.msoTrue) && (shape.TextFrame.HasText == Microsoft.Office.Core.MsoTriState.msoTrue))
            {
                try
                {
                    try
                    {
                        // A frame made only of spaces or paragraph marks has no visible text to
                        // hide, so it is reported as not white.
                        if (string.IsNullOrWhiteSpace(shape.TextFrame.TextRange.Text))
                            return false;
                    }
                    catch
                    {
                        return false;
                    }
                    try
                    {
                        // Only a visible fill replaces the white default. For example, white text
                        // on a shape with no fill compares FFFFFF against FFFFFF and returns true;
                        // dark grey text on a fill of the same grey also returns true.
                        if (shape.Fill?.Visible == MsoTriState.msoTrue)
                        {
                            Color backColor = Color.FromArgb(shape.Fill.BackColor.RGB);
                            backgroundColor = backColor.R.ToString("X2") + backColor.G.ToString("X2") + backColor.B.ToString("X2");
                        }
                    }
                    catch
                    {
                        backgroundColor = whiteColor;
                    }
                    TextRange lines = null;
                    int lineCount = 0;
                    bool linesObtained = false;

                    // Lines(-1, -1) is used only to learn the line count. When it throws or
                    // reports zero lines, linesObtained stays false and the method returns false.
                    try
                    {
                        // PowerPoint COM can throw 0x80070057 here
                        lines = shape.TextFrame.TextRange.Lines(-1, -1);
                        if (lines != null && lines.Count > 0)
                        {
                            lineCount = lines.Count;
                            linesObtained = true;
                        }
                    }
                    catch
                    {
                        // Intentionally ignored
                        linesObtained = false;
                    }
                    if (linesObtained)
                    {
                        // Lines are indexed from 1 here, and each call reads one line's font
                        // color.
                        for (int i = 1; i <= lineCount; i++)
                        {
                            Color lineColor = Color.FromArgb(shape.TextFrame.TextRange.Lines(i, 1).Font.Color.RGB);
                            fontColor = lineColor.R.ToString("X2") + lineColor.G.ToString("X2") + lineColor.B.ToString("X2");
                            if (string.IsNullOrWhiteSpace(fontColor) || fontColor == "auto")
                            {
                                fontColor = "000000";
                            }
                            if (string.IsNullOrWhiteSpace(backgroundColor) || backgroundColor == "auto")
                            {
                                backgroundColor = whiteColor;
                            }
                            // The loop stops at the first line that matches, so later lines are
                            // never read.
                            if (fontColor.Contains(whiteColor) || fontColor == backgroundColor)
                            {
                                // White font color, or font color equal to the background color
                                return true;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors in the color reads are logged, and the method then returns false.
                    ErrorLogger.LogException(ex);
                }
            }
            return false;
        }

        /// <summary>
        /// True only when all of these hold: the shape has text, the tag is set and is not
        /// "Figure", GetWordArt finds a styled run, the shape's fill type is mixed, and the whole
        /// text range's font fill is textured. Any exception leaves false.
        /// </summary>
        public static bool CheckShapeContainsTextTextureColor(Shape shape, string PDFTag)
        {
            bool containTextTextureColor = false;
            try
            {
                if (shape != null && shape.HasTextFrame != Microsoft.Office.Core.MsoTriState.msoFalse && shape.TextFrame.HasText == Microsoft.Office.Core.MsoTriState.msoTrue)
                {
                    if (string.IsNullOrEmpty(PDFTag) == false && PDFTag != "Figure")
                    {
                        Microsoft.Office.Core.TextRange2 trTexture = GetWordArt(shape);
                        if (trTexture != null)
                            if (shape.Fill.Type == MsoFillType.msoFillMixed && shape.TextFrame2 != null && shape.TextFrame2.TextRange != null)
                                if (shape.TextFrame2.TextRange.Font.Fill.Type == MsoFillType.msoFillTextured)
                                    containTextTextureColor = true;

                    }
                }
            }
            catch { }
            return containTextTextureColor;
        }

        /// <summary>
        /// Reads the presentation's default language on every access. An unlisted language maps to
        /// "en-US", and msoLanguageIDNone or NoProofing map to an empty string.
        /// </summary>
        public static string DefaultLanguageISOCode
        {
            get
            {
                return GetISO693LanguageIdentifier(PowerPointConverter.PPDoc.DefaultLanguageID);
            }
        }

        /// <summary>
        /// Turning the shape's rotation to 0 for the read makes the range bounds come back in the
        /// unrotated frame; the rotation is set back afterwards. The shift is added to left and top
        /// only. For example, shiftX 10 and BoundLeft 50 give a left of 60, and width and height
        /// are not changed. The read changes the live document for a moment.
        /// </summary>
        public static BoundingBox GetUnrotatedBB(Microsoft.Office.Core.TextRange2 tr, Shape parentShape, float shiftX = 0, float shiftY = 0)
        {
            //if shape has a rotation, the bounding rectangle of the tr might be really strange
            //therefore, work around this by temporarily disabling the rotation
            float rotation = parentShape.Rotation;
            if (parentShape.Rotation != 0)
                parentShape.Rotation = 0;
            BoundingBox toReturn = new BoundingBox(shiftX + tr.BoundLeft, shiftY + tr.BoundTop, tr.BoundWidth, tr.BoundHeight, true);
            //restore rotation
            if (rotation != 0)
                parentShape.Rotation = rotation;
            return toReturn;
        }
        /// <summary>
        /// Same as the TextRange2 overload, for the older TextRange type.
        /// </summary>
        public static BoundingBox GetUnrotatedBB(TextRange tr, Shape parentShape, float shiftX = 0, float shiftY = 0)
        {
            //if shape has a rotation, the bounding rectangle of the tr might be really strange
            //therefore, work around this by temporarily disabling the rotation
            float rotation = parentShape.Rotation;
            if (parentShape.Rotation != 0)
                parentShape.Rotation = 0;
            BoundingBox toReturn = new BoundingBox(shiftX + tr.BoundLeft, shiftY + tr.BoundTop, tr.BoundWidth, tr.BoundHeight, true);
            //restore rotation
            if (rotation != 0)
                parentShape.Rotation = rotation;
            return toReturn;
        }

        /// <summary>
        /// Forces horizontal orientation, then calls the rotation overload, which also zeroes the
        /// rotation. The two changes are undone in reverse order: rotation first, then orientation.
        /// </summary>
        public static BoundingBox GetUnrotatedBB(TextRange tr, Shape parentShape, Microsoft.Office.Interop.PowerPoint.TextFrame parentFrame, float shiftX = 0, float shiftY = 0)
        {
            //if the text frame has a non-horizontal orientation, the bounding rectangle of the tr might be really strange
            //therefore, work around this by temporarily making it horizontal
            MsoTextOrientation orientation = parentFrame.Orientation;
            if (parentFrame.Orientation != Microsoft.Office.Core.MsoTextOrientation.msoTextOrientationHorizontal)
                parentFrame.Orientation = Microsoft.Office.Core.MsoTextOrientation.msoTextOrientationHorizontal;
            BoundingBox toReturn = GetUnrotatedBB(tr, parentShape, shiftX, shiftY);
            //restore Orientation
            if (orientation != Microsoft.Office.Core.MsoTextOrientation.msoTextOrientationHorizontal)
                parentFrame.Orientation = orientation;

            return toReturn;
        }

        /// <summary>
        /// Builds a content fingerprint from the slide count plus each top-level shape's position,
        /// size and text, then hashes it and returns Base64. Moving, resizing or editing any shape
        /// changes the result. Formatting-only changes do not, and shapes inside groups are not
        /// enumerated separately.
        /// </summary>
        public static string GetDocumentHash()
        {
            Presentation presentation = PowerPointConverter.PPDoc;
            string toHash = "";
            toHash = presentation.Slides.Count + ",";
            foreach (Microsoft.Office.Interop.PowerPoint.Slide slide in presentation.Slides)
            {
                foreach (Shape shape in slide.Shapes)
                {
                    // Numbers are formatted with the current culture and joined with no separator
                    // between them.
                    toHash += shape.Left.ToString() + shape.Top.ToString() + shape.Width.ToString() + shape.Height.ToString();
                    if (shape.HasTextFrame != Microsoft.Office.Core.MsoTriState.msoFalse)
                    {
                        toHash += shape.TextFrame.TextRange.Text;
                    }
                }
            }
            // Globals.encoding turns the text into bytes and Globals.shaM hashes them, so the
            // result length does not depend on the document size.
            return Convert.ToBase64String(Globals.shaM.ComputeHash(Globals.encoding.GetBytes(toHash)));
        }

        /// <summary>
        /// Encoding.ASCII replaces any non-ASCII character with '?' before encoding, so such text
        /// does not round-trip. For example, "AB" becomes "QUI=".
        /// </summary>
        public static string EncodeTo64(string toEncode)
        {
            byte[] toEncodeAsBytes
              = System.Text.Encoding.ASCII.GetBytes(toEncode);
            string returnValue
              = System.Convert.ToBase64String(toEncodeAsBytes);
            return returnValue;
        }

        /// <summary>
        /// Throws FormatException on input that is not valid Base64. Decoded bytes above 127 come
        /// back as '?'.
        /// </summary>
        public static string DecodeFrom64(string encodedData)
        {
            byte[] encodedDataAsBytes
              = System.Convert.FromBase64String(encodedData);
            string returnValue =
               System.Text.Encoding.ASCII.GetString(encodedDataAsBytes);
            return returnValue;
        }

        /// <summary>
        /// Drops the cached table map and the loaded lists, so the next LoadTables and Lists calls
        /// rebuild them from the current presentation. listInfos is left as it is.
        /// </summary>
        public static void Reset()
        {
            if (TablesInfo != null)
            {
                TablesInfo.Clear();
                TablesInfo = null;
            }
            ListManager.Reset();
        }

        /// <summary>
        /// Builds a descriptive key from the slide index and the shape's geometry, then returns the
        /// Base64 hash of it. Because position is part of the key, moving a shape gives it a new
        /// ID, and metadata stored under the old ID is no longer found. Each catch tries a weaker
        /// key, and if every attempt fails the key is just the slide index.
        /// </summary>
        public static string GetShapeID(Slide slide, Shape shape, Shape parentShape)
        {
            string sid = slide.SlideIndex.ToString();
            try
            {
                // Preferred key, for example "3.Table 4(120)-130,80" for slide 3, a parent named
                // "Table 4" at left 120, and the shape at left 130, top 80. A null parentShape
                // throws here and falls back to the shape id.
                sid = sid + "." + parentShape.Name + "(" + parentShape.Left.ToString() + ")-" + shape.Left.ToString() + "," + shape.Top.ToString();
            }
            catch
            {
                try
                {
                    sid = sid + "-" + shape.Id.ToString();
                }
                catch
                {
                    try
                    {
                        // Fallback using the shape's 1-based position in the slide's Shapes
                        // collection. When no entry is equal to shape, nothing is appended.
                        int i = 1;
                        // The fallback appends the shape's position on the slide.
                        foreach (Shape s in slide.Shapes)
                        {
                            if (s == shape)
                            {
                                sid = sid + "." + i.ToString();
                                break;
                            }
                            i++;
                        }
                    }
                    catch
                    {
                        try
                        {
                            sid = sid + "." + shape.Left.ToString() + "." + shape.Top.ToString() + "." + shape.Type.ToString();
                        }
                        catch
                        {
                        }
                    }
                }
            }
            return Convert.ToBase64String(Globals.shaM.ComputeHash(Globals.encoding.GetBytes(sid)));
        }
        /// <summary>
        /// Appends the sub-range's start position, unhashed, so separate runs in one shape get
        /// distinct IDs that share the shape's prefix.
        /// </summary>
        public static string GetSubStringID(Slide slide, Shape shape, Shape parentShape, Microsoft.Office.Core.TextRange2 tr2)
        {
            return GetShapeID(slide, shape, parentShape) + "-" + tr2.Start.ToString();
        }

        /// <summary>
        /// The name checks are case-sensitive substring tests, and "Subtitle" is tested before
        /// "Title". A form field becomes "Form" only when it is not a label; everything else is
        /// "P".
        /// </summary>
        public static string DetectShapeName(Shape shape)
        {
            if (shape.Name.Contains("Subtitle"))
                return "H2";
            if (shape.Name.Contains("Title"))
                return "H1";
            if (IsFormField(shape) && !IsFormLabel(shape))
                return "Form";
            return "P";
        }

        /// <summary>
        /// Scans only top-level shapes that are not hidden. Building each PPTable reads every cell
        /// and creates its XML node, so the first call can be slow and writes to the custom XML
        /// part.
        /// </summary>
        public static Dictionary<int, PPTable> LoadTables(Presentation pres, bool Relead = false)
        {
            // The table map is built once, or again when Relead is set. Tables are keyed by shape
            // id, so a later shape with the same id on another slide overwrites an earlier one.
            if (TablesInfo == null || Relead)
            {
                TablesInfo = new Dictionary<int, PPTable>();
                foreach (var slide in pres.Slides)
                {
                    foreach (Shape shape in (slide as Slide).Shapes)
                    {
                        if (shape.Visible != MsoTriState.msoFalse && shape.HasTable == MsoTriState.msoTrue)
                        {
                            TablesInfo[shape.Id] = new PPTable(slide as Slide, shape);
                        }
                    }
                }
            }
            return TablesInfo;
        }

        /// <summary>
        /// Shapes that throw on HasTable are treated as non-tables.
        /// </summary>
        public static bool IsTable(Shape shape)
        {
            try
            {
                if (shape.HasTable == Microsoft.Office.Core.MsoTriState.msoTrue)
                {
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Returns the first non-blank run whose look cannot be shown as plain text: a fill other
        /// than solid, a visible outline, a bevel on the frame, or a nonzero rotation. The bevel
        /// and rotation tests apply to the whole shape, so in a rotated shape the first non-blank
        /// run is returned. Returns null when no run qualifies, the frame has no text, or any call
        /// throws.
        /// </summary>
        public static Microsoft.Office.Core.TextRange2 GetWordArt(Shape shape)
        {
            try
            {
                if (shape.TextFrame2.HasText == MsoTriState.msoTrue)
                {
                    int i = 1;
                    Microsoft.Office.Core.TextRange2 run;
                    do
                    {
                        // Runs are 1-based. Inside a do-while, continue jumps to the loop
                        // condition, which stops once a run reaches the end of the frame's text.
                        run = shape.TextFrame2.TextRange.get_Runs(i++, 1);
                        if (run.Text.Trim() != "")
                        {
                            if (run.Font.Fill.Type == MsoFillType.msoFillSolid && run.Font.Line.Visible == MsoTriState.msoFalse &&
                                shape.TextFrame2.ThreeD.BevelBottomType == MsoBevelType.msoBevelNone &&
                                shape.TextFrame2.ThreeD.BevelTopType == MsoBevelType.msoBevelNone &&
                                shape.Rotation == 0 && shape.Rotation != 90 && shape.Rotation != 270 && shape.Rotation != 180)
                            {
                                continue;
                            }
                            return run;
                        }
                    } while (run.Start + run.Length < shape.TextFrame2.TextRange.Length);
                }
            }
            catch
            {
            }
            return null;
        }
        /// <summary>
        /// Returns true when the paragraph has text and the frame is bevelled or rotated by any
        /// nonzero angle. It also returns true when any non-blank run has a fill other than solid
        /// or a visible outline. Exceptions give false.
        /// </summary>
        public static bool HasTextAsImage(Shape shape, Microsoft.Office.Core.TextRange2 par)
        {
            try
            {
                if (par.Text.Trim().Length > 0)
                {
                    if (shape.TextFrame2.ThreeD.BevelBottomType != MsoBevelType.msoBevelNone ||
                        shape.TextFrame2.ThreeD.BevelTopType != MsoBevelType.msoBevelNone ||
                        shape.Rotation != 0 || shape.Rotation == 90 || shape.Rotation == 270 || shape.Rotation == 180)
                    {
                        return true;
                    }
                }
                int i = 1;
                Microsoft.Office.Core.TextRange2 run;
                do
                {
                    run = par.get_Runs(i++, 1);
                    if (run.Text.Trim() != "")
                    {
                        if (run.Font.Fill.Type == MsoFillType.msoFillSolid && run.Font.Line.Visible == MsoTriState.msoFalse)
                        {
                            continue;
                        }
                        return true;
                    }
                } while (run.Start + run.Length < par.Length);
            }
            catch
            {
            }
            return false;
        }
        /// <summary>
        /// Unlike HasTextAsImage, rotations of exactly 90, 180 or 270 degrees do not count here;
        /// only other angles or a bevel do. A blank run always gives false.
        /// </summary>
        public static bool IsTextAsImage(Shape shape, Microsoft.Office.Core.TextRange2 run)
        {
            try
            {
                if (run.Text.Trim().Length > 0)
                {
                    if (shape.TextFrame2.ThreeD.BevelBottomType != MsoBevelType.msoBevelNone ||
                        shape.TextFrame2.ThreeD.BevelTopType != MsoBevelType.msoBevelNone ||
                        shape.Rotation != 0 && shape.Rotation != 90 && shape.Rotation != 270 && shape.Rotation != 180)
                    {
                        return true;
                    }
                }
                if (run.Text.Trim() != "")
                {
                    if (run.Font.Fill.Type != MsoFillType.msoFillSolid || run.Font.Line.Visible == MsoTriState.msoTrue)
                        return true;
                }
            }
            catch { }
            return false;
        }
        /// <summary>
        /// Tests run in this order, and the first hit decides. A chart, a diagram, or a shape style
        /// that is neither mixed nor zero counts as an image, even when it has text. Text, a table
        /// or a form label counts as not an image. Otherwise, in professional mode only form fields
        /// are excluded; outside it the shape counts as an image.
        /// </summary>
        public static bool IsImage(Shape shape)
        {
            try
            {
                if (shape.HasChart == MsoTriState.msoTrue)
                    return true;
            }
            catch
            {
            }
            try
            {
                if (shape.HasDiagram == MsoTriState.msoTrue)
                    return true;
            }
            catch
            {
            }
            try
            {
                if (shape.ShapeStyle != MsoShapeStyleIndex.msoShapeStyleMixed && shape.ShapeStyle != 0)
                    return true;
            }
            catch { }
            try
            {
                if (shape.TextFrame.HasText == Microsoft.Office.Core.MsoTriState.msoTrue)
                    return false;
            }
            catch { }
            if (IsTable(shape))
            {
                return false;
            }
            else if (IsFormLabel(shape))
            {
                return false;
            }
            else if (Globals.IsProfessional)
            {
                return !IsFormField(shape);
            }
            else return true;
        }

        /// <summary>
        /// Case-sensitive prefix test on the OLE ProgID. Shapes without OLE data, or that throw
        /// when asked, give false.
        /// </summary>
        public static bool IsFormLabel(Shape shape)
        {
            try
            {
                if (shape.OLEFormat != null)
                {
                    return shape.OLEFormat.ProgID.StartsWith("Forms.Label");
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Labels share this prefix, so they count as form fields too. DetectShapeName and IsImage
        /// test IsFormLabel separately when labels must be kept apart.
        /// </summary>
        public static bool IsFormField(Shape shape)
        {
            try
            {
                if (shape.OLEFormat != null)
                {
                    return shape.OLEFormat.ProgID.StartsWith("Forms.");
                }
            }
            catch
            {
            }
            return false;
        }

        public static bool IsTextAsImage(Microsoft.Office.Interop.PowerPoint.Shape shape)
        {
            return false;
        }

        /// <summary>
        /// Wraps each visible top-level shape in a ShapeInfo, which also creates its XML node, and
        /// leaves out shapes tagged "[Artifact]". With forceOrder, every stored order is reset to
        /// -1 so that sorting falls back to position. When any sort is done, the objects are
        /// renumbered 1..n and written back. Otherwise they keep slide z-order and their stored
        /// orders.
        /// </summary>
        public static List<PPUtility.ITaggableObject> GetOrderedObjects(Slide slide, bool sortObjects, bool forceOrder, System.Windows.Forms.ListBox lstbox)
        {
            List<PPUtility.ITaggableObject> objects = new List<PPUtility.ITaggableObject>();

            int i = slide.Shapes.Count;
            bool hasOrder = false;
            for (int k = 1; k <= i; k++)
            {
                Microsoft.Office.Interop.PowerPoint.Shape shape = slide.Shapes[k];

                if (shape.Visible != Microsoft.Office.Core.MsoTriState.msoFalse)
                {
                    PPUtility.ShapeInfo sInfo = new PPUtility.ShapeInfo(slide, shape, shape, null, lstbox);
                    if (sInfo.PDFTag != "[Artifact]")
                    {
                        if (forceOrder)
                        {
                            sInfo.Order = -1;
                        }
                        else
                        {
                            if (sInfo.Order != -1) hasOrder = true;
                        }
                        objects.Add(sInfo);
                    }
                }
            }

            // Sorting runs when ordering is forced, when any shape already had a stored order, or
            // when the caller asks for it.
            if (forceOrder | hasOrder | sortObjects)
            {
                // CompareTo compares by position whenever either side has order -1. With
                // forceOrder every order is -1, so shapes sort top to bottom, then left to right,
                // and then get the orders 1, 2, 3 in that sequence.
                objects.Sort();
                for (int j = 1; j <= objects.Count; j++)
                {
                    objects[j - 1].Order = j;
                }
            }
            return objects;
        }

        /// <summary>
        /// Returns the root element of the first custom XML part in the tool's namespace, adding an
        /// empty PAW root part when none exists. Office collections are 1-based, so index 1 is the
        /// first part. Every metadata accessor in this file goes through this, and each access
        /// repeats the namespace query.
        /// </summary>
        public static Microsoft.Office.Core.CustomXMLNode xPAW
        {
            get
            {
                string sNS = "http://www.garsanex.com/PAWPP";
                Microsoft.Office.Core.CustomXMLParts xParts = PowerPointConverter.PPWin.Presentation.CustomXMLParts.SelectByNamespace(sNS);
                if (xParts.Count > 0)
                {
                    return xParts[1].DocumentElement;
                }
                else
                {
                    return PowerPointConverter.PPWin.Presentation.CustomXMLParts.Add("<PAW xmlns=\"" + sNS + "\"></PAW>").DocumentElement;
                }
            }
        }

        /// <summary>
        /// Deletes every part in the namespace. All stored tags, orders, header flags and sub-range
        /// texts are lost, and the next xPAW access creates a new empty part. Alt text for whole
        /// shapes lives on the shape itself and survives.
        /// </summary>
        public static void ClearVerificationData()
        {
            string sNS = "http://www.garsanex.com/PAWPP";
            Microsoft.Office.Core.CustomXMLParts xParts = PowerPointConverter.PPWin.Presentation.CustomXMLParts.SelectByNamespace(sNS);
            foreach (Microsoft.Office.Core.CustomXMLPart part in xParts)
            {
                part.Delete();
            }
        }

        /// <summary>
        /// Reads a built-in document property. An unknown name, an unset value or any interop error
        /// gives an empty string.
        /// </summary>
        public static string GetDocumentProperty(string propertyName)
        {
            try
            {
                Microsoft.Office.Core.DocumentProperty p = ((Microsoft.Office.Core.DocumentProperties)PowerPointConverter.PPDoc.BuiltInDocumentProperties)[propertyName];
                if (p != null && p.Value != null)
                {
                    return p.Value.ToString();
                }
            }
            catch
            {
            }
            return "";
        }

        /// <summary>
        /// Has no error handling, so an unknown property name or a read-only property lets the
        /// interop exception reach the caller.
        /// </summary>
        public static void SetDocumentProperty(string propertyName, string propertyValue)
        {
            ((Microsoft.Office.Core.DocumentProperties)PowerPointConverter.PPDoc.BuiltInDocumentProperties)[propertyName].Value = propertyValue;
        }

        /// <summary>
        /// Maps an Office language ID to a language tag. Most regional variants collapse to the
        /// base code, and only a few keep a region, such as en-CA, en-UK, en-US and fr-CA. None and
        /// NoProofing give an empty string.
        /// </summary>
        public static string GetISO693LanguageIdentifier(Microsoft.Office.Core.MsoLanguageID langID)
        {
            switch (langID)
            {
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDAfrikaans:
                    return "af";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDAlbanian:
                    return "sq";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDAmharic:
                    return "am";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDAssamese:
                    return "as";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDArabic:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDArabicAlgeria:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDArabicBahrain:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDArabicEgypt:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDArabicIraq:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDArabicJordan:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDArabicKuwait:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDArabicLebanon:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDArabicLibya:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDArabicMorocco:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDArabicOman:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDArabicQatar:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDArabicSyria:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDArabicTunisia:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDArabicUAE:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDArabicYemen:
                    return "ar";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDBasque:
                    return "eu";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDBelgianDutch:
                    return "nl";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDBelgianFrench:
                    return "fr";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDBengali:
                    return "bn";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDBulgarian:
                    return "bg";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDBurmese:
                    return "my";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDByelorussian:
                    return "be";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDCatalan:
                    return "ca";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDChineseHongKongSAR:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDChineseMacaoSAR:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDChineseSingapore:
                    return "zh";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDCroatian:
                    return "hr";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDCzech:
                    return "cs";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDDanish:
                    return "da";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDDutch:
                    return "nl";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDEnglishAUS:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDEnglishBelize:
                    return "en";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDEnglishCanadian:
                    return "en-CA";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDEnglishCaribbean:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDEnglishIndonesia:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDEnglishIreland:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDEnglishJamaica:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDEnglishNewZealand:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDEnglishPhilippines:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDEnglishSouthAfrica:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDEnglishTrinidadTobago:
                    return "en";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDEnglishUK:
                    return "en-UK";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDEnglishUS:
                    return "en-US";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDEnglishZimbabwe:
                    return "en";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDEstonian:
                    return "et";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDFinnish:
                    return "fi";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDFrench:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDFrenchCameroon:
                    return "fr";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDFrenchCanadian:
                    return "fr-CA";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDFrenchCotedIvoire:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDFrenchHaiti:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDFrenchLuxembourg:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDFrenchMali:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDFrenchMonaco:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDFrenchMorocco:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDFrenchReunion:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDFrenchSenegal:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDFrenchWestIndies:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDFrisianNetherlands:
                    return "fy";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDGaelicIreland:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDGaelicScotland:
                    return "gd";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDGalician:
                    return "gl";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDGeorgian:
                    return "ka";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDGerman:
                    return "de";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDGermanAustria:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDGermanLiechtenstein:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDGermanLuxembourg:
                    return "de";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDGreek:
                    return "el";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDGuarani:
                    return "gn";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDGujarati:
                    return "gu";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDHausa:
                    return "ha";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDHebrew:
                    return "he";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDHindi:
                    return "hi";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDHungarian:
                    return "hu";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDIcelandic:
                    return "is";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDIndonesian:
                    return "id";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDInuktitut:
                    return "iu";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDItalian:
                    return "it";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDJapanese:
                    return "ja";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDKannada:
                    return "kn";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDKashmiri:
                    return "ks";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDKazakh:
                    return "kk";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDKirghiz:
                    return "ky";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDKorean:
                    return "ko";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDNone:
                    return "";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDLatin:
                    return "la";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDLatvian:
                    return "lv";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDLithuanian:
                    return "lt";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDMalayalam:
                    return "ml";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDMaltese:
                    return "mt";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDMarathi:
                    return "mr";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDMexicanSpanish:
                    return "es";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDMongolian:
                    return "mn";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDMalaysian:
                    return "ms";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDNepali:
                    return "ne";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDNoProofing:
                    return "";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDNorwegianBokmol:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDNorwegianNynorsk:
                    return "no";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDOriya:
                    return "or";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDOromo:
                    return "om";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDPashto:
                    return "ps";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDPolish:
                    return "pl";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDPortuguese:
                    return "pt";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDPunjabi:
                    return "pa";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDRhaetoRomanic:
                    return "rm";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDRomanian:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDRomanianMoldova:
                    return "ro";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDRussian:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDRussianMoldova:
                    return "ru";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSanskrit:
                    return "sa";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSerbianCyrillic:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSerbianLatin:
                    return "sr";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSesotho:
                    return "st";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSimplifiedChinese:
                    return "zh";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSindhi:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSindhiPakistan:
                    return "sd";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSinhalese:
                    return "si";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSlovak:
                    return "sk";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSlovenian:
                    return "sl";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSomali:
                    return "so";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSpanish:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSpanishArgentina:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSpanishBolivia:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSpanishChile:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSpanishColombia:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSpanishCostaRica:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSpanishDominicanRepublic:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSpanishEcuador:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSpanishElSalvador:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSpanishGuatemala:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSpanishHonduras:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSpanishModernSort:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSpanishNicaragua:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSpanishPanama:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSpanishParaguay:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSpanishPeru:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSpanishPuertoRico:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSpanishUruguay:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSpanishVenezuela:
                    return "es";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSwahili:
                    return "sw";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSwedish:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSwedishFinland:
                    return "sv";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSwissFrench:
                    return "fr";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSwissGerman:
                    return "de";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDSwissItalian:
                    return "it";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDTajik:
                    return "tg";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDTamil:
                    return "ta";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDTatar:
                    return "tt";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDTelugu:
                    return "te";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDThai:
                    return "th";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDTibetan:
                    return "bo";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDTraditionalChinese:
                    return "zh";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDTsonga:
                    return "ts";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDTurkish:
                    return "tr";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDTurkmen:
                    return "tk";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDUkrainian:
                    return "uk";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDUrdu:
                    return "ur";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDUzbekCyrillic:
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDUzbekLatin:
                    return "uz";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDVietnamese:
                    return "vi";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDWelsh:
                    return "cy";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDXhosa:
                    return "xh";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDYiddish:
                    return "yi";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDYoruba:
                    return "yo";
                case Microsoft.Office.Core.MsoLanguageID.msoLanguageIDZulu:
                    return "zu";

                // Any language not listed, including unlisted regional variants, is treated as US
                // English.
                default:
                    return "en-US";
            }
        }

        /// <summary>
        /// Cache for LoadTables, keyed by table shape id. Null means not built yet; Reset puts it
        /// back to null.
        /// </summary>
        private static Dictionary<int, PPTable> TablesInfo = null;

        /// <summary>
        /// Table types stored in PPTable.TableType, in the order of the table checkpoint's type list:
        /// presentation (layout) table, column headers, column and row headers, other (complex) table.
        /// </summary>
        public static class DataTableType
        {
            /// <summary>
            /// PPTable.TableType stores these as integers, and an unset attribute reads as 0, which
            /// is TEXT_MATRIX.
            /// </summary>
            public const int TEXT_MATRIX = 0;
            public const int TABULAR_MATRIX = 1;
            public const int TABULAR_WO_SUMMARY = 2;
            public const int DATA_TABLE = 3;
        }

        /// <summary>
        /// Node of a list tree. Parent links run from Paragrpah to PPListItem to PPList, and then
        /// to the PPListItem of an enclosing list, or null for a top-level list. Start and Length
        /// are character positions within the shape's text.
        /// </summary>
        public abstract class ListObject
        {
            public abstract enListObjectType Type { get; }
            public abstract int Start { get; }
            public abstract int Length { get; }
            public abstract int IndentLevel { get; }
            public abstract ListObject Parent { get; }
            public abstract void Select();
            public abstract Slide Slide { get; }
            public abstract Shape Shape { get; }
            public abstract GarsaNex.PAW.Common.BoundingBox BBOX { get; }
            public abstract string ObjectID { get; }
        }

        /// <summary>
        /// Leaf wrapping one paragraph TextRange. Text, position, indent and bounds are read live
        /// from the range. Shape, Slide and ObjectID come from the owning item and, through it, the
        /// list.
        /// </summary>
        public class Paragrpah : ListObject
        {
            TextRange _range;
            PPListItem _parent;

            public override enListObjectType Type { get { return enListObjectType.PARAGRAPH; } }
            public override ListObject Parent { get { return _parent; } }

            public Paragrpah(TextRange range, PPListItem parent)
            {
                _range = range;
                _parent = parent;
            }

            /// <summary>
            /// Calls the parent item's Select first, which moves to the slide and selects the
            /// item's characters, or returns early when screen-reader mode is off. The paragraph
            /// range is then selected in every case. Any failure shows a localized warning message
            /// box instead of throwing.
            /// </summary>
            public override void Select()
            {
                try
                {
                    Slide.Select();
                    PowerPointConverter.PPApp.ActiveWindow.View.GotoSlide(Slide.SlideIndex);
                    _parent.Select();
                    _range.Select();
                }
                catch
                {
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("MSG_DOCUMENT_CHANGED_WARNING"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            public override string ToString()
            {
                return _range.Text;
            }
            public override int Start
            {
                get
                {
                    return _range.Start;
                }
            }

            public override int Length
            {
                get
                {
                    return _range.Length;
                }
            }

            public override int IndentLevel
            {
                get
                {
                    return _range.IndentLevel;
                }
            }
            public override Shape Shape
            {
                get
                {
                    return _parent.Shape;
                }
            }
            public override Slide Slide
            {
                get
                {
                    return _parent.Slide;
                }
            }
            public override BoundingBox BBOX
            {
                get
                {
                    // Reads the range bounds as they are, with no rotation or orientation
                    // correction, unlike GetUnrotatedBB.
                    return new BoundingBox(_range.BoundLeft, _range.BoundTop, _range.BoundWidth, _range.BoundHeight, true);
                }
            }

            public override string ObjectID
            {
                get
                {
                    return _parent.ObjectID;
                }
            }
        }

        /// <summary>
        /// One bullet entry. Its first object is its own paragraph, and any later objects are
        /// nested PPLists added by LoadListFromTextRange. Start, Level and IndentLevel come from
        /// the first object, so the item must have at least one.
        /// </summary>
        public class PPListItem : ListObject
        {
            PPList _parent;
            /// <summary>
            /// Returns the live internal list, so changes made by callers change the item.
            /// </summary>
            public List<ListObject> Objects { get { return _ranges; } }

            public override enListObjectType Type { get { return enListObjectType.LISTITEM; } }
            public override ListObject Parent { get { return _parent; } }
            public int Level
            {
                get
                {
                    return _ranges[0].IndentLevel;
                }
            }

            List<ListObject> _ranges = new List<ListObject>();

            public PPListItem(PPList parent)
            {
                _parent = parent;
            }
            public void AddListObject(ListObject lo)
            {
                _ranges.Add(lo);
            }

            public override string ToString()
            {
                return "List Item";
            }

            /// <summary>
            /// Does nothing when screen-reader mode is set to No. Otherwise it moves to the slide,
            /// selects the shape, and then selects the item's character span, nested lists
            /// included.
            /// </summary>
            public override void Select()
            {
                try
                {
                    if (Utilities.ScreenReaderMode == PropertiesForm.enYesNo.No)
                        return;
                    Slide.Select();
                    PowerPointConverter.PPApp.ActiveWindow.View.GotoSlide(Slide.SlideIndex);
                    Shape.Select(Microsoft.Office.Core.MsoTriState.msoTrue);
                    Shape.TextFrame.TextRange.Characters(Start, Length).Select();
                }
                catch
                {
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("MSG_DOCUMENT_CHANGED_WARNING"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            public override BoundingBox BBOX
            {
                get
                {
                    // Characters takes the item's absolute start and total length, so the box
                    // covers the paragraph and any nested sub-lists.
                    TextRange tr = Shape.TextFrame.TextRange.Characters(Start, Length);
                    return new BoundingBox(tr.BoundLeft, tr.BoundTop, tr.BoundWidth, tr.BoundHeight, true);
                }
            }

            public override string ObjectID
            {
                get
                {
                    return _parent.ObjectID;
                }
            }
            public override int Start
            {
                get
                {
                    return _ranges[0].Start;
                }
            }

            /// <summary>
            /// Sums the objects, nested lists included. For example, a 10-character paragraph with
            /// a nested list whose items are 6 and 8 long gives 24.
            /// </summary>
            public override int Length
            {
                get
                {
                    int length = 0;
                    foreach (ListObject item in _ranges)
                    {
                        length += item.Length;
                    }
                    return length;
                }
            }
            public override int IndentLevel
            {
                get
                {
                    return _ranges[0].IndentLevel;
                }
            }
            public override Shape Shape
            {
                get
                {
                    return _parent.Shape;
                }
            }
            public override Slide Slide
            {
                get
                {
                    return _parent.Slide;
                }
            }
        }

        /// <summary>
        /// A run of consecutive bulleted paragraphs at one indent level in one shape or table cell.
        /// RangeStart and RangeEnd hold its character span, and LoadListFromTextRange uses RangeEnd
        /// to decide whether the next paragraph continues this list.
        /// </summary>
        public class PPList : ListObject
        {
            Slide _slide;
            Shape _shape;
            int _rangeEnd;
            ListObject _parent;
            /// <summary>
            /// Table shape when the list sits in a cell; null for a plain text shape. ObjectID uses
            /// it so that cell lists hash against the table.
            /// </summary>
            Shape _parentShape;

            public override Shape Shape { get { return _shape; } }

            public override Slide Slide { get { return _slide; } }
            public override enListObjectType Type { get { return enListObjectType.LIST; } }
            public int RangeStart { get; set; }
            /// <summary>
            /// Setting the end also sets it on the nearest enclosing PPList, whose own setter
            /// passes it up again. Extending an inner list therefore extends every ancestor, which
            /// keeps an outer list adjacent to the paragraph that follows. For example, setting an
            /// inner list's end to 120 makes the outer lists' RangeEnd 120 as well.
            /// </summary>
            public int RangeEnd
            {
                get
                {
                    return _rangeEnd;
                }
                set
                {
                    _rangeEnd = value;

                    // Climbs past the PPListItem to the first PPList and stops there; the
                    // recursive setter call carries the value higher.
                    for (var parent = Parent; parent != null; parent = parent.Parent)
                        if (parent is PPList)
                        {
                            (parent as PPList).RangeEnd = _rangeEnd;
                            break;
                        }
                }
            }
            public override ListObject Parent { get { return _parent; } }
            public List<PPListItem> Items { get { return _Items; } }
            /// <summary>
            /// Throws on an empty list. LoadListFromTextRange always adds an item right after
            /// creating a list.
            /// </summary>
            public PPListItem LastItem { get { return _Items[_Items.Count - 1]; } }
            public int Level
            {
                get
                {
                    return _Items[0].Level;
                }
            }

            List<PPListItem> _Items = new List<PPListItem>();

            /// <summary>
            /// parent is the PPListItem of the enclosing list, or null at top level. Items are
            /// added afterwards through AddItem.
            /// </summary>
            public PPList(Slide slide, Shape shape, ListObject parent, Shape parentShape)
            {
                _slide = slide;
                _shape = shape;
                _parent = parent;
                _parentShape = parentShape;
            }

            public void AddItem(PPListItem li)
            {
                _Items.Add(li);
            }

            public override string ToString()
            {
                return "List";
            }
            public override int Start
            {
                get
                {
                    return _Items[0].Start;
                }
            }

            public override int Length
            {
                get
                {
                    int length = 0;
                    foreach (PPListItem item in _Items)
                    {
                        length += item.Length;
                    }
                    return length;
                }
            }
            /// <summary>
            /// Same selection steps as PPListItem.Select, over the whole list span.
            /// </summary>
            public override void Select()
            {
                try
                {
                    if (Utilities.ScreenReaderMode == PropertiesForm.enYesNo.No)
                        return;
                    Slide.Select();
                    PowerPointConverter.PPApp.ActiveWindow.View.GotoSlide(Slide.SlideIndex);
                    Shape.Select(Microsoft.Office.Core.MsoTriState.msoTrue);
                    Shape.TextFrame.TextRange.Characters(Start, Length).Select();
                }
                catch
                {
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("MSG_DOCUMENT_CHANGED_WARNING"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            public override int IndentLevel
            {
                get
                {
                    return _Items[0].IndentLevel;
                }
            }
            public override BoundingBox BBOX
            {
                get
                {
                    TextRange tr = Shape.TextFrame.TextRange.Characters(Start, Length);
                    return new BoundingBox(tr.BoundLeft, tr.BoundTop, tr.BoundWidth, tr.BoundHeight, true);
                }
            }

            /// <summary>
            /// Hashed again on every read. A list in a table cell hashes the cell shape against the
            /// table shape, and a list in a text shape hashes the shape against itself, so the
            /// value changes if the shape moves.
            /// </summary>
            public override string ObjectID
            {
                get
                {
                    return "wdTextFrameStory" + PPUtility.GetShapeID(_slide, _shape, _parentShape ?? _shape);
                }
            }
        }
        /// <summary>
        /// Lazy, process-wide store of the presentation's top-level lists. The first Lists access
        /// builds it from the open presentation, and Reset empties it so that the next access
        /// rebuilds it.
        /// </summary>
        public static class ListManager
        {
            /// <summary>
            /// Set once loading has run, so later Lists calls return the cached set even if the
            /// presentation has changed, until Reset.
            /// </summary>
            static bool _loaded = false;
            static List<PPList> _PPLists = new List<PPList>();
            public static List<PPList> Lists
            {
                get
                {
                    if (!_loaded)
                    {
                        // Reads from the converter's current presentation, not from an argument,
                        // so that presentation must be set before the first access.
                        LoadLists(PowerPointConverter.PPDoc);
                        _loaded = true;
                        //remove single element list
                        bool changed = true;
                        while (changed)
                        {
                            changed = false;
                            foreach (var item in _PPLists)
                            {
                                if (item.Items.Count == 1)// single element list
                                {
                                    bool isBad = false;
                                    foreach (PPListItem li in item.Items)
                                    {
                                        foreach (ListObject lo in li.Objects)
                                        {
                                            if (lo is PPList)
                                            {
                                                isBad = false;
                                                break;
                                            }
                                        }
                                        if (!isBad)
                                            break;
                                    }
                                    if (isBad)
                                    {
                                        _PPLists.Remove(item);
                                        changed = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    return _PPLists;
                }
            }
            /// <summary>
            /// Clears the lists and the flag together, so the next Lists access reloads them.
            /// </summary>
            public static void Reset()
            {
                _PPLists.Clear();
                _loaded = false;
            }
            /// <summary>
            /// Walks slides and shapes in collection order, skipping hidden slides and invisible
            /// shapes. Table cells are read one by one with the table shape passed as parentShape,
            /// and a cell that throws is skipped without stopping the scan. Only top-level shapes
            /// are scanned, so text inside groups gives no lists.
            /// </summary>
            static void LoadLists(Presentation pres)
            {
                int count = pres.Slides.Count;
                for (int i = 1; i <= count; i++)
                {
                    Slide slide = pres.Slides[i];
                    // Hidden slides are not tagged, so their lists are left out too.
                    if (slide.SlideShowTransition.Hidden == MsoTriState.msoTrue)
                        continue;
                    int shapeCount = slide.Shapes.Count;
                    for (int j = 1; j <= shapeCount; j++)
                    {
                        Shape shape = slide.Shapes[j];
                        if (shape.Visible == MsoTriState.msoFalse)
                            continue;
                        if (shape.HasTable == MsoTriState.msoTrue)
                        {
                            for (int r = 1; r <= shape.Table.Rows.Count; r++)
                            {
                                for (int c = 1; c <= shape.Table.Columns.Count; c++)
                                {
                                    try
                                    {
                                        Cell cell = shape.Table.Cell(r, c);
                                        if (cell.Shape.HasTextFrame != MsoTriState.msoTrue || cell.Shape.TextFrame.HasText != MsoTriState.msoTrue)
                                            continue;
                                        LoadListFromTextRange(slide, cell.Shape, cell.Shape.TextFrame.TextRange, shape);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                        else if (shape.HasTextFrame == MsoTriState.msoTrue && shape.TextFrame.HasText == MsoTriState.msoTrue)
                        {
                            LoadListFromTextRange(slide, shape, shape.TextFrame.TextRange, null);
                        }
                    }
                }
            }

            /// <summary>
            /// Walks the range paragraph by paragraph. stacks holds the latest list for each indent
            /// level. A bulleted paragraph continues the list at its level only when that list's
            /// RangeEnd equals the paragraph's Start. Otherwise it starts a new list, nested under
            /// the last item of an adjacent list at a lower level, or at top level. Example: A
            /// (level 1, start 1, length 5) starts L1 with end 6. B (level 2, start 6, length 4)
            /// finds L1 adjacent and nests L2 under it, and both ends become 10. C (level 1, start
            /// 10) continues L1.
            /// </summary>
            public static void LoadListFromTextRange(Slide slide, Shape shape, TextRange range, Shape parentShape)
            {
                int i = 1;
                int start = 0;
                string shapeId = GetShapeID(slide, shape, shape);
                Dictionary<int, PPList> stacks = new Dictionary<int, PPList>();
                while (true)
                {
                    TextRange par = range.Paragraphs(i++, 1);
                    // Stops when the same start comes back, meaning no new paragraph was returned,
                    // when an empty paragraph sits at the very end, or when a lone carriage return
                    // sits at the range length. start begins at 0, so the first paragraph always
                    // passes.
                    if (par.Start == start || (par.Start == range.Start + range.Length && par.Text == "") || (par.Start == range.Length && par.Text == "\r"))//end of Range
                        break; // exit loop
                    start = par.Start;

                    // A mixed bullet visibility also counts as a list paragraph. A paragraph
                    // without a bullet adds nothing, so the next bulleted one is no longer
                    // adjacent to any open list.
                    if (par.ParagraphFormat.Bullet.Visible != MsoTriState.msoFalse) //List Found
                    {
                        // The dictionary has at most one list per level, so this is that list when
                        // it ends exactly where this paragraph begins, or null otherwise.
                        PPList pList = stacks.Where(a => a.Key == par.IndentLevel && a.Value.RangeEnd == par.Start).Select(a => a.Value).FirstOrDefault();
                        if (pList != null)
                        {
                            // It is in the same list
                            PPListItem pItem = new PPListItem(pList);
                            pItem.AddListObject(new Paragrpah(par, pItem));
                            pList.AddItem(pItem);
                            pList.RangeEnd = par.Start + par.Length;
                        }
                        else
                        {
                            // Searches shallower levels from nearest to farthest and takes the
                            // first adjacent list. Level 1 paragraphs skip the search and always
                            // become top-level lists.
                            int parentIndentLevel = par.IndentLevel - 1;
                            PPList parentList = null;
                            while (parentIndentLevel > 0 && parentList == null)
                            {
                                parentList = stacks.Where(a => a.Key == parentIndentLevel && a.Value.RangeEnd == par.Start).Select(a => a.Value).FirstOrDefault();
                                parentIndentLevel--;
                            }

                            PPList newList =
                                new PPList(slide, shape, parentList == null ? null : parentList.LastItem, parentShape)
                                {
                                    RangeStart = par.Start,
                                    RangeEnd = par.Start + par.Length,
                                };
                            // Replaces any older list at this level, so a list broken by other
                            // text cannot be continued later.
                            stacks[par.IndentLevel] = newList;
                            //Indent
                            PPListItem pItem = new PPListItem(newList);
                            pItem.AddListObject(new Paragrpah(par, pItem));
                            newList.AddItem(pItem);

                            if (parentList != null)
                            {
                                // The nested list becomes an object of the parent's last item, so
                                // the item's Length and bounds include it, and the new list is not
                                // added to the top-level set.
                                parentList.LastItem.AddListObject(newList);
                            }
                            else
                            {
                                _PPLists.Add(newList);
                            }
                        }
                    }
                }
            }
        }

        public enum enListObjectType { LIST, LISTITEM, PARAGRAPH }
        /// <summary>
        /// Wraps a slide shape, or a text sub-range of it when _tr2 is set, and reads and writes
        /// its tagging metadata as attributes on its own node in the custom XML part. Flag
        /// attributes use the strings "yes" and "no". Creating an instance finds or creates that
        /// node.
        /// </summary>
        public class ShapeInfo : ITaggableObject
        {
            /// <summary>
            /// This object's node under xPAW, looked up by ObjectType and ID in the constructor and
            /// reused afterwards.
            /// </summary>
            protected Microsoft.Office.Core.CustomXMLNode xShape;
            public Microsoft.Office.Interop.PowerPoint.Shape shape;

            public Microsoft.Office.Interop.PowerPoint.Shape parentShape;

            private Microsoft.Office.Core.TextRange2 _tr2;

            /// <summary>
            /// Non-placeholder shapes throw on PlaceholderFormat, and that is caught and reported
            /// as false.
            /// </summary>
            public bool IsTitle
            {
                get
                {
                    try
                    {
                        if (shape.PlaceholderFormat.Type == Microsoft.Office.Interop.PowerPoint.PpPlaceholderType.ppPlaceholderCenterTitle ||
                            shape.PlaceholderFormat.Type == Microsoft.Office.Interop.PowerPoint.PpPlaceholderType.ppPlaceholderTitle ||
                            shape.PlaceholderFormat.Type == Microsoft.Office.Interop.PowerPoint.PpPlaceholderType.ppPlaceholderVerticalTitle)
                        {
                            return true;
                        }
                    }
                    catch
                    {
                    }
                    return false;
                }
            }

            public bool IsSubTitle
            {
                get
                {
                    try
                    {
                        if (shape.PlaceholderFormat.Type == Microsoft.Office.Interop.PowerPoint.PpPlaceholderType.ppPlaceholderSubtitle)
                        {
                            return true;
                        }
                    }
                    catch
                    {
                    }
                    return false;
                }
            }

            /// <summary>
            /// A group counts only when it has at least one item. Any interop error gives false.
            /// </summary>
            public bool IsGroup
            {
                get
                {
                    try
                    {
                        if (shape.Type != Microsoft.Office.Core.MsoShapeType.msoSmartArt && shape.Type == Microsoft.Office.Core.MsoShapeType.msoGroup && shape.GroupItems.Count > 0)
                        {
                            return true;
                        }
                    }
                    catch
                    {
                    }
                    return false;
                }
            }
            /// <summary>
            /// Builds a new wrapper on every call, which also finds or creates the group's XML
            /// node. The wrapper has no list box, so its Select cannot update one.
            /// </summary>
            public ShapeInfo ParentGroup
            {
                get
                {
                    try
                    {
                        if (shape.ParentGroup != null)
                            return new ShapeInfo(Slide, shape.ParentGroup, shape.ParentGroup, null, null);
                    }
                    catch
                    {
                    }
                    return null;
                }
            }

            /// <summary>
            /// When either side has order -1, shapes compare by position: higher on the slide
            /// first, then further left, and equal positions tie. Otherwise the stored orders
            /// decide. For example, orders 3 and 5 give -1; with order -1 and top 100 against top
            /// 50, the result is 1.
            /// </summary>
            public int CompareTo(ITaggableObject other)
            {
                if (Order == -1 || other.Order == -1)
                {
                    if ((Top < other.Top) || ((Top == other.Top) && (Left < other.Left)))
                    {
                        return -1;
                    }
                    else if ((Top == other.Top) && (Left == other.Left))
                    {
                        return 0;
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    if (Order == other.Order)
                    {
                        return 0;
                    }
                    if (Order > other.Order)
                    {
                        return 1;
                    }
                    return -1;
                }
            }

            /// <summary>
            /// If reading the name raises NotImplementedException, the PDF tag is used instead; any
            /// other failure, or an empty name, gives "{UNNAMED}".
            /// </summary>
            public string Name
            {
                get
                {
                    string Name = "{UNNAMED}";
                    try
                    {
                        Name = shape.Name;
                    }
                    catch (NotImplementedException)
                    {
                        Name = PDFTag;
                    }
                    catch
                    {
                    }
                    if (Name == "")
                        Name = "{UNNAMED}";
                    return Name;
                }
            }

            public bool IsBookMark
            {
                get
                {
                    return xShape.GetAttribute(enMetaTags.PAW_NS_BOOKMARK_FLAG) == "yes";
                }
                set
                {
                    xShape.SetAttribute(enMetaTags.PAW_NS_BOOKMARK_FLAG, value ? "yes" : "no");
                }
            }
            public bool IsBookMarkSet
            {
                get
                {
                    return xShape.GetAttribute(enMetaTags.PAW_NS_BOOKMARK_SET) == "yes";
                }
                set
                {
                    xShape.SetAttribute(enMetaTags.PAW_NS_BOOKMARK_SET, value ? "yes" : "no");
                }
            }
            /// <summary>
            /// Stored as text, and a missing attribute reads as -1, meaning no explicit order. A
            /// value that is not a number makes int.Parse throw.
            /// </summary>
            public int Order
            {
                get
                {
                    return int.Parse(xShape.GetAttribute(enMetaTags.PAW_NS_ORDER_ENABLED, "-1"));
                }
                set
                {
                    xShape.SetAttribute(enMetaTags.PAW_NS_ORDER_ENABLED, value.ToString());
                }
            }

            public Slide Slide { get; set; }

            public System.Windows.Forms.ListBox ParentList { get; set; }
            public int ListIndex { get; set; }

            private string id = "";
            /// <summary>
            /// Computed on first read and cached. The constructor reads it, so the ID is fixed at
            /// creation even if the shape moves later. A sub-range uses the shape ID plus the range
            /// start.
            /// </summary>
            public string ID
            {
                get
                {
                    if (id == "")
                    {
                        if (_tr2 == null)
                            id = PPUtility.GetShapeID(Slide, shape, parentShape);
                        else
                            id = PPUtility.GetSubStringID(Slide, shape, parentShape, _tr2);
                    }
                    return id;
                }
            }

            public string ObjectType
            {
                get
                {
                    return "Shape";
                }
            }

            public bool Validated
            {
                get
                {
                    return xShape.GetAttribute(enMetaTags.PAW_NS_VALIDATED) == "yes";
                }
                set
                {
                    xShape.SetAttribute(enMetaTags.PAW_NS_VALIDATED, value ? "yes" : "no");
                }
            }

            /// <summary>
            /// Without a stored value, the default depends on alt text: a shape with no alt text
            /// counts as an artifact, and one with alt text does not. The setter stores 1 or 0,
            /// which replaces that default.
            /// </summary>
            public bool Artifact
            {
                get
                {
                    return int.Parse(xShape.GetAttribute(enMetaTags.PAW_NS_APPEAR_AS_WORD_ARTIFACT, AlternativeText == "" ? "1" : "0")) == 1;
                }
                set
                {
                    xShape.SetAttribute(enMetaTags.PAW_NS_APPEAR_AS_WORD_ARTIFACT, (value ? 1 : 0).ToString());
                }
            }

            public bool Inline
            {
                get
                {
                    return xShape.GetAttribute(enMetaTags.PAW_NS_TEXT_INLINE) == "yes";
                }
                set
                {
                    xShape.SetAttribute(enMetaTags.PAW_NS_TEXT_INLINE, value ? "yes" : "no");
                }
            }
            public bool IsFormula
            {
                get
                {
                    return xShape.GetAttribute(enMetaTags.PAW_NS_IS_FORMULA) == "yes";
                }
                set
                {
                    xShape.SetAttribute(enMetaTags.PAW_NS_IS_FORMULA, value ? "yes" : "no");
                }
            }
            public string PDFTag
            {
                get
                {
                    return xShape.GetAttribute(enMetaTags.PAW_NS_PDF_TAG, "");
                }
                set
                {
                    xShape.SetAttribute(enMetaTags.PAW_NS_PDF_TAG, value.ToString());
                }
            }

            /// <summary>
            /// Whole shapes use the shape's own alt text property. Sub-ranges keep theirs in a
            /// "SubText" child under this ID, defaulting to the range's own text. Any read failure
            /// gives an empty string, and only access violations are logged.
            /// </summary>
            public string AlternativeText
            {
                get
                {
                    try
                    {
                        if (_tr2 == null)
                            return shape.AlternativeText;
                        else
                            return PPUtility.xPAW.GetChildAttribute("SubText", ID, enMetaTags.PAW_NS_SHORT_DESCRIPTION, _tr2.Text);
                    }
                    catch (Exception ex)
                    {
                        if (ex is AccessViolationException)
                            ErrorLogger.LogException(ex);
                        return "";
                    }
                }
                set
                {
                    if (_tr2 == null)
                    {
                        // Writing only when the value differs avoids touching the document when
                        // nothing changes.
                        if (shape.AlternativeText != value)
                            shape.AlternativeText = value;
                    }
                    else
                        PPUtility.xPAW.SetChildAttribute("SubText", ID, enMetaTags.PAW_NS_SHORT_DESCRIPTION, value);
                }
            }

            /// <summary>
            /// Always kept in the "SubText" child, even for whole shapes, and empty when missing or
            /// unreadable.
            /// </summary>
            public string ActualText
            {
                get
                {
                    try
                    {
                        return PPUtility.xPAW.GetChildAttribute("SubText", ID, enMetaTags.PAW_NS_ACTUAL_TEXT, "");
                    }
                    catch (Exception ex)
                    {
                        if (ex is AccessViolationException)
                            ErrorLogger.LogException(ex);
                        return "";
                    }
                }
                set
                {
                    PPUtility.xPAW.SetChildAttribute("SubText", ID, enMetaTags.PAW_NS_ACTUAL_TEXT, value);
                }
            }

            public string Language
            {
                get
                {
                    return xShape.GetAttribute(enMetaTags.PAW_NS_LANGUAGE, "");
                }
                // Lang is set to the text after the first hyphen. For example, "en-US" gives "US".
                // Without a hyphen, IndexOf returns -1 and Substring(0) keeps the whole value, so
                // "de" gives "de".
                set
                {
                    xShape.SetAttribute(enMetaTags.PAW_NS_LANGUAGE, value.ToString());
                    string lang = value.Substring(value.IndexOf("-") + 1);
                    xShape.SetAttribute(enMetaTags.PAW_NS_LANG, lang);
                }
            }
            public string Lang
            {
                get
                {
                    return xShape.GetAttribute(enMetaTags.PAW_NS_LANG, "");
                }
            }

            public int ShapeIndex { get; set; }

            /// <summary>
            /// The fields must be set before the XML lookup, because ID is built from Slide, shape,
            /// parentShape and _tr2. An untagged group is tagged "Figure" here, and that value is
            /// saved to the node at once.
            /// </summary>
            public ShapeInfo(Slide slide, Shape shape, Shape parentShape, Microsoft.Office.Core.TextRange2 tr2, System.Windows.Forms.ListBox list, int shapeIndex = -1)
            {
                Slide = slide;
                ShapeIndex = shapeIndex;
                this.shape = shape;
                this.parentShape = parentShape;
                _tr2 = tr2;

                xShape = PPUtility.xPAW.GetChild(ObjectType, ID, true);
                if (PDFTag == "" && IsGroup)
                    PDFTag = "Figure";
                ParentList = list;
            }

            public float Left { get { return shape.Left; } }
            public float Top { get { return shape.Top; } }

            /// <summary>
            /// Alt text longer than 50 characters is cut to 50 plus "...". A non-group without alt
            /// text shows its name, plus a localized no-alt-text marker when IsImage says it is an
            /// image.
            /// </summary>
            public override string ToString()
            {
                string altText = AlternativeText == null || AlternativeText == "" ? "" : AlternativeText.Length > 50 ? AlternativeText.Substring(0, 50) + "..." : AlternativeText;
                if (IsGroup)
                {
                    return string.Format("Group({0}) {1}", PDFTag, altText);
                }
                else
                {
                    if (AlternativeText == null || AlternativeText.Trim() == "")
                    {
                        return Name + (IsImage(this.shape) ? " {" + GarsaNex.PAW.Common.ResourceManager.GetString("DIALOG_IMAGE_NO_ALT_TEXT") + "}" : string.Empty);
                    }
                    else
                    {
                        return Name + " {" + altText + "}";
                    }
                }
            }

            /// <summary>
            /// Does nothing when screen-reader mode is set to No. Otherwise it moves to the slide,
            /// selects the sub-range or shape, and then focuses the owning list box row. A null
            /// ParentList throws inside the try and ends in the warning message box.
            /// </summary>
            public void Select()
            {
                try
                {
                    if (Utilities.ScreenReaderMode == PropertiesForm.enYesNo.No)
                        return;
                    Slide.Select();
                    PowerPointConverter.PPApp.ActiveWindow.View.GotoSlide(Slide.SlideIndex);
                    if (_tr2 != null)
                    {
                        _tr2.Select();
                    }
                    else
                        shape.Select(Microsoft.Office.Core.MsoTriState.msoTrue);
                    ParentList.Focus();
                    ParentList.SelectedIndex = ListIndex;
                }
                catch
                {
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("MSG_DOCUMENT_CHANGED_WARNING"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Form-control wrapper. Control properties such as size, name, text and values are read
        /// from the OLE object through late-bound reflection by property name. Authoring settings
        /// like action, submit target and help text live in the node's attributes.
        /// </summary>
        public class FormField : ShapeInfo
        {
            string ObjectType
            {
                get
                {
                    return "Form";
                }
            }
            public string ActionType
            {
                get
                {
                    return xShape.GetAttribute(enMetaTags.PAW_NS_FORM_FIELD_ACTION_TYPE, "");
                }

                set
                {
                    xShape.SetAttribute(enMetaTags.PAW_NS_FORM_FIELD_ACTION_TYPE, value);
                }
            }
            public string ActionScript
            {
                get
                {
                    return xShape.GetAttribute(enMetaTags.PAW_NS_FORM_FIELD_ACTION_SCRIPT, "");
                }

                set
                {
                    xShape.SetAttribute(enMetaTags.PAW_NS_FORM_FIELD_ACTION_SCRIPT, value);
                }
            }
            public string SubmitURL
            {
                get
                {
                    return xShape.GetAttribute(enMetaTags.PAW_NS_FORM_FIELD_SUBMIT_URL, "");
                }

                set
                {
                    xShape.SetAttribute(enMetaTags.PAW_NS_FORM_FIELD_SUBMIT_URL, value);
                }
            }
            /// <summary>
            /// Reads lazily: when no width is stored, it asks the control, stores the result (0 if
            /// the read fails), and then parses the stored text. For example, a control width of
            /// 120.5 is stored as "120.5" and returned as 120.5.
            /// </summary>
            public float Width
            {
                get
                {
                    string value = xShape.GetAttribute(enMetaTags.PAW_NS_FIELD_WIDTH, "");
                    if (value == "")
                    {
                        float fielsWidth = 0;
                        try
                        {
                            fielsWidth = (float)shape.OLEFormat.Object.GetType().InvokeMember("Width", System.Reflection.BindingFlags.GetProperty, null, shape.OLEFormat.Object, null);
                        }
                        catch { }
                        xShape.SetAttribute(enMetaTags.PAW_NS_FIELD_WIDTH, fielsWidth.ToString());
                    }
                    return float.Parse(xShape.GetAttribute(enMetaTags.PAW_NS_FIELD_WIDTH, "0"));
                }
                set
                {
                    xShape.SetAttribute(enMetaTags.PAW_NS_FIELD_WIDTH, value.ToString());
                }
            }
            /// <summary>
            /// Same lazy read-and-store pattern as Width, for the control's height.
            /// </summary>
            public float Height
            {
                get
                {
                    string value = xShape.GetAttribute(enMetaTags.PAW_NS_FIELD_HEIGHT, "");
                    if (value == "")
                    {
                        float fieldHeight = 0;
                        try
                        {
                            fieldHeight = (float)shape.OLEFormat.Object.GetType().InvokeMember("Height", System.Reflection.BindingFlags.GetProperty, null, shape.OLEFormat.Object, null);
                        }
                        catch { }
                        xShape.SetAttribute(enMetaTags.PAW_NS_FIELD_HEIGHT, fieldHeight.ToString());
                    }
                    return float.Parse(xShape.GetAttribute(enMetaTags.PAW_NS_FIELD_HEIGHT, "0"));
                }
                set
                {
                    xShape.SetAttribute(enMetaTags.PAW_NS_FIELD_HEIGHT, value.ToString());
                }
            }
            /// <summary>
            /// Falls back to the name of the Points unit when none is stored.
            /// </summary>
            public string Unit
            {
                get
                {
                    return xShape.GetAttribute(enMetaTags.PAW_NS_FIELD_UNITS, GarsaNex.PAW.Common.MathUtility.enMeasurementUnit.Points.ToString());
                }
                set
                {
                    xShape.SetAttribute(enMetaTags.PAW_NS_FIELD_UNITS, value);
                }
            }
            /// <summary>
            /// Returns the stored value when the attribute exists; otherwise it reads the control's
            /// MaxLength, and a failed reflection call throws to the caller. The setter writes the
            /// control first and then the attribute.
            /// </summary>
            public int MaxFieldLength
            {
                get
                {
                    int fieldMaxLength = 0;
                    if (xShape.IsAttributeExist(enMetaTags.PAW_NS_FIELD_MAXLENGTH))
                    {
                        fieldMaxLength = int.Parse(xShape.GetAttribute(enMetaTags.PAW_NS_FIELD_MAXLENGTH, "0"));
                    }
                    else
                    {
                        fieldMaxLength = (int)shape.OLEFormat.Object.GetType().InvokeMember("MaxLength", System.Reflection.BindingFlags.GetProperty, null, shape.OLEFormat.Object, null);
                        xShape.GetAttribute(enMetaTags.PAW_NS_FIELD_MAXLENGTH, fieldMaxLength.ToString());
                    }
                    return fieldMaxLength;
                }
                set
                {
                    shape.OLEFormat.Object.GetType().InvokeMember("MaxLength", System.Reflection.BindingFlags.SetProperty, null, shape.OLEFormat.Object, new object[] { value });
                    xShape.SetAttribute(enMetaTags.PAW_NS_FIELD_MAXLENGTH, value.ToString());
                }
            }
            public string SubmitType
            {
                get
                {
                    return xShape.GetAttribute(enMetaTags.PAW_NS_FORM_FIELD_SUBMIT_TYPE, "");
                }

                set
                {
                    xShape.SetAttribute(enMetaTags.PAW_NS_FORM_FIELD_SUBMIT_TYPE, value);
                }
            }

            /// <summary>
            /// The ProgID is lowercased so the prefix tests in DefaultValue, Value and
            /// DropDownOptions can use lowercase literals.
            /// </summary>
            public string ClassType
            {
                get
                {
                    return shape.OLEFormat.ProgID.ToLower();
                }
            }


            /// <summary>
            /// A form field is its own parent and has no sub-range, so its ID comes from the shape
            /// alone.
            /// </summary>
            public FormField(Slide slide, Shape field, System.Windows.Forms.ListBox list)
                : base(slide, field, field, null, list)
            {
            }
            public string HelpText
            {
                get
                {
                    return xShape.GetAttribute(enMetaTags.PAW_NS_FIELD_HELP_STRING, "");
                }
                set
                {
                    xShape.SetAttribute(enMetaTags.PAW_NS_FIELD_HELP_STRING, value);
                }
            }
            /// <summary>
            /// Uses the shape name, or the "Form" string from ObjectType when the name cannot be
            /// read.
            /// </summary>
            public override string ToString()
            {
                try { return shape.Name; }
                catch { }
                return ObjectType;
            }

            public string FieldName
            {
                get
                {
                    return (string)shape.OLEFormat.Object.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, shape.OLEFormat.Object, null);
                }
            }
            /// <summary>
            /// Text boxes, combo boxes and list boxes give their Text; check boxes and option
            /// buttons give "True" or "False". Other control types give an empty string, and so
            /// does a null Text.
            /// </summary>
            public string DefaultValue
            {
                get
                {
                    string classType = shape.OLEFormat.ProgID.ToLower();
                    string value = "";
                    if (classType.StartsWith("forms.textbox.") || classType.StartsWith("forms.combobox.") || classType.StartsWith("forms.listbox."))
                        value = (string)shape.OLEFormat.Object.GetType().InvokeMember("Text", System.Reflection.BindingFlags.GetProperty, null, shape.OLEFormat.Object, null);
                    else if (classType.StartsWith("forms.checkbox.") || classType.StartsWith("forms.optionbutton."))
                        value = ((bool)shape.OLEFormat.Object.GetType().InvokeMember("Value", System.Reflection.BindingFlags.GetProperty, null, shape.OLEFormat.Object, null)).ToString();
                    return value ?? "";
                }
            }

            /// <summary>
            /// Reads the property that holds each control type's visible value: Text, Value or
            /// Caption. Unlisted types give an empty string.
            /// </summary>
            public string Value
            {
                get
                {
                    string classType = shape.OLEFormat.ProgID.ToLower();
                    string value = "";
                    if (classType.StartsWith("forms.textbox."))
                        value = (string)shape.OLEFormat.Object.GetType().InvokeMember("Text", System.Reflection.BindingFlags.GetProperty, null, shape.OLEFormat.Object, null);
                    else if (classType.StartsWith("forms.combobox."))
                        value = (string)shape.OLEFormat.Object.GetType().InvokeMember("Text", System.Reflection.BindingFlags.GetProperty, null, shape.OLEFormat.Object, null);
                    else if (classType.StartsWith("forms.checkbox."))
                        value = ((bool)shape.OLEFormat.Object.GetType().InvokeMember("Value", System.Reflection.BindingFlags.GetProperty, null, shape.OLEFormat.Object, null)).ToString();
                    else if (classType.StartsWith("forms.label."))
                        value = (string)shape.OLEFormat.Object.GetType().InvokeMember("Caption", System.Reflection.BindingFlags.GetProperty, null, shape.OLEFormat.Object, null);
                    else if (classType.StartsWith("forms.optionbutton."))
                        value = ((bool)shape.OLEFormat.Object.GetType().InvokeMember("Value", System.Reflection.BindingFlags.GetProperty, null, shape.OLEFormat.Object, null)).ToString();
                    else if (classType.StartsWith("forms.commandbutton.") || classType.StartsWith("forms.togglebutton."))
                        value = (string)shape.OLEFormat.Object.GetType().InvokeMember("Caption", System.Reflection.BindingFlags.GetProperty, null, shape.OLEFormat.Object, null);
                    return value ?? "";
                }
            }
            public string DropDownOptions
            {
                get
                {
                    // Every kept item is followed by the separator, blank items are dropped, and
                    // the result has a trailing separator. For example, "Red", "" and "Blue" give
                    // "Red,,,Blue,,,". Other control types give an empty string.
                    string itemSeprator = ",,,";
                    string listOptions = "";
                    string classType = shape.OLEFormat.ProgID.ToLower();
                    if (classType.StartsWith("forms.combobox.") || classType.StartsWith("forms.listbox."))
                    {
                        int rows = 0;
                        // Combo boxes and list boxes are read up to ListCount.
                        // Items that cannot be read are skipped.
                        if (classType.StartsWith("forms.combobox."))
                            rows = (int)shape.OLEFormat.Object.GetType().InvokeMember("ListCount", System.Reflection.BindingFlags.GetProperty, null, shape.OLEFormat.Object, null);
                        if (classType.StartsWith("forms.listbox."))
                            rows = (int)shape.OLEFormat.Object.GetType().InvokeMember("ListCount", System.Reflection.BindingFlags.GetProperty, null, shape.OLEFormat.Object, null);

                        for (int i = 0; i < rows; i++)
                        {
                            try
                            {
                                // List is read with a single index argument, so each call returns
                                // one entry of the control's list.
                                string item = (string)shape.OLEFormat.Object.GetType().InvokeMember("List", System.Reflection.BindingFlags.GetProperty, null, shape.OLEFormat.Object, new object[] { i });
                                if (item != null && !item.Trim().Equals(""))
                                    listOptions = listOptions + item + itemSeprator;
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                    }
                    return listOptions;
                }
            }

        }

        /// <summary>
        /// One logical table cell. Cells merged into a region share one instance, which holds the
        /// top-left 1-based Row and Col, while RowSpan and ColSpan are grown by the PPTable
        /// constructor. Header, scope and exclusion flags live on the cell's own XML node.
        /// </summary>
        public class PPCell
        {
            public int RowSpan;
            public int ColSpan;
            public int Row;
            public int Col;

            Slide _slide;
            Shape _ParentShape;
            PPTable _PPTable;
            Cell _cell;

            string _cellID;
            public System.Xml.XmlNode XmlNode { get; set; }

            public Cell PPCELL { get { return _cell; } }
            public float Width { get { return _cell.Shape.Width; } }

            public BoundingBox BBOX { get; set; }

            /// <summary>
            /// Row, column and table ID joined by '_'. Base64 never contains '_', so PPTable's
            /// string indexer can split this and read the row and column from the first two parts.
            /// </summary>
            public string CellID
            {
                get
                {
                    return Row.ToString() + "_" + Col.ToString() + "_" + _PPTable.TableID;
                }
            }
            /// <summary>
            /// Null means the spoken text has not been built yet. Once built it is cached for the
            /// life of the object, so later header edits are not picked up.
            /// </summary>
            string _speakText;
            /// <summary>
            /// Builds the text once. Empty cells get a localized placeholder. Non-header cells get
            /// header texts put in front of them: the explicit linked headers if any are set,
            /// otherwise column headers found upward and then row headers found leftward. Example:
            /// column header "Year" above and row header "Sales" to the left of a cell holding "10"
            /// give "Sales Year 10".
            /// </summary>
            public string SpeakText
            {
                get
                {
                    const string Empty = "MSG_EMPTY_CELL";
                    string EmptyText = ResourceManager.GetString(Empty);
                    if (_speakText == null)
                    {
                        try
                        {
                            _speakText = _cell.Shape.TextFrame.TextRange.Text;
                        }
                        catch
                        {
                        }

                        if (_speakText == null || StringUtility.IsStringEmpty(_speakText))
                            _speakText = EmptyText;
                        // Header cells keep only their own text, so asking a header for its spoken
                        // text never recurses further.
                        if (!Header)
                        {
                            // Linked IDs are separated by commas, and each is resolved in this
                            // same table; the table part of each ID is ignored.
                            if (LinkedHeaders != null && LinkedHeaders != "")
                            {
                                string[] headersId = LinkedHeaders.Split(',');
                                foreach (string headerId in headersId)
                                {
                                    PPCell header = _PPTable[headerId];
                                    if (header.SpeakText != EmptyText)
                                        _speakText = header.SpeakText.Replace(EmptyText, "") + " " + _speakText;
                                }
                            }
                            else
                            {
                                bool headeFound = false;
                                // Rows are 1-based, so i > 0 keeps inside the table. Subtracting
                                // RowSpan - 1 skips the rest of a tall header. For example, a cell
                                // in row 3 under a header over rows 1 and 2 reads the header at i
                                // = 2, then i becomes 1, and the loop decrement ends the scan.
                                for (int i = Row - 1; i > 0; i--)
                                {
                                    PPCell header = _PPTable[i, Col];
                                    if (header != null && header.Header)
                                    {
                                        if (header.Scope == "Column")
                                        {
                                            headeFound = true;
                                            if (header.SpeakText != EmptyText)
                                                _speakText = header.SpeakText.Replace(EmptyText, "") + " " + _speakText;
                                            i -= (header.RowSpan - 1);
                                        }
                                    }
                                    else if (headeFound)
                                        break;
                                }
                                headeFound = false;
                                // Same scan leftward along the row, for headers with Row scope,
                                // using ColSpan to skip wide headers.
                                for (int i = Col - 1; i > 0; i--)
                                {
                                    PPCell header = _PPTable[Row, i];
                                    if (header != null && header.Header)
                                    {
                                        if (header.Scope.Equals("Row"))
                                        {
                                            headeFound = true;
                                            if (header.SpeakText != EmptyText)
                                                _speakText = header.SpeakText.Replace(EmptyText, "") + " " + _speakText;
                                            i -= (header.ColSpan - 1);
                                        }
                                    }
                                    else if (headeFound)
                                        break;
                                }
                            }
                        }
                        // Turns line breaks, BEL characters and tabs into spaces, then repeats the
                        // replace of double spaces until nothing changes, and trims. For example,
                        // "A\r\n\tB" becomes "A B".
                        _speakText = _speakText.Replace('\r', ' ');
                        _speakText = _speakText.Replace('\n', ' ');
                        _speakText = _speakText.Replace('\x07', ' ');
                        _speakText = _speakText.Replace('\t', ' ');

                        for (; ; )
                        {
                            string temp = _speakText.Replace("  ", " ");
                            if (_speakText == temp)
                                break;
                            _speakText = temp;
                        }
                        _speakText = _speakText.Trim();
                    }
                    return _speakText;
                }
            }

            public bool Exclude
            {
                get
                {
                    return xCell.GetAttribute(enMetaTags.PAW_NS_TABLE_CELL_EXCLUDE) == "yes";
                }
                set
                {
                    xCell.SetAttribute(enMetaTags.PAW_NS_TABLE_CELL_EXCLUDE, value ? "yes" : "no");
                }
            }
            public bool Header
            {
                get
                {
                    return xCell.GetAttribute(enMetaTags.PAW_NS_TABLE_CELL_HEADER) == "yes";
                }
                set
                {
                    xCell.SetAttribute(enMetaTags.PAW_NS_TABLE_CELL_HEADER, value ? "yes" : "no");
                }
            }
            public bool Caption
            {
                get
                {
                    return xCell.GetAttribute(enMetaTags.PAW_NS_TABLE_CELL_CAPTION) == "yes";
                }
                set
                {
                    xCell.SetAttribute(enMetaTags.PAW_NS_TABLE_CELL_CAPTION, value ? "yes" : "no");
                }
            }
            public string Scope
            {
                get
                {
                    return xCell.GetAttribute(enMetaTags.PAW_NS_TABLE_CELL_SCOPE, "");
                }
                set
                {
                    xCell.SetAttribute(enMetaTags.PAW_NS_TABLE_CELL_SCOPE, value);
                }
            }
            public string LinkedHeaders
            {
                get
                {
                    return xCell.GetAttribute(enMetaTags.PAW_NS_TABLE_CELL_LINKED_HEADERS, "");
                }
                set
                {
                    xCell.SetAttribute(enMetaTags.PAW_NS_TABLE_CELL_LINKED_HEADERS, value);
                }
            }

            /// <summary>
            /// These text and font values are read live from the cell on each access and are not
            /// cached.
            /// </summary>
            public string Text { get { return _cell.Shape.TextFrame.TextRange.Text; } }

            public string FontName
            {
                get
                {
                    return _cell.Shape.TextFrame.TextRange.Font.Name;
                }
            }
            public float FontSize { get { return _cell.Shape.TextFrame.TextRange.Font.Size; } }
            public bool FontBold { get { return _cell.Shape.TextFrame.TextRange.Font.Bold == Microsoft.Office.Core.MsoTriState.msoTrue; } }
            public bool FontItalic { get { return _cell.Shape.TextFrame.TextRange.Font.Italic == Microsoft.Office.Core.MsoTriState.msoTrue; } }

            /// <summary>
            /// Node under the "table" element, keyed by the cell's hashed shape ID, which is
            /// separate from the table's own node.
            /// </summary>
            Microsoft.Office.Core.CustomXMLNode xCell;
            public PPCell(Slide slide, Shape parentShape, PPTable pptable, Cell cell, int row, int col)
            {
                _slide = slide;
                _ParentShape = parentShape;
                _PPTable = pptable;
                Row = row;
                Col = col;
                RowSpan = 1;
                ColSpan = 1;

                _cell = cell;
                // Passes right and bottom edges (left plus width, top plus height), unlike the
                // five-argument form used elsewhere in this file.
                BBOX = new BoundingBox(cell.Shape.Left, cell.Shape.Top, cell.Shape.Left + cell.Shape.Width, cell.Shape.Top + cell.Shape.Height);
                _cellID = GetShapeID(_slide, cell.Shape, _ParentShape);
                xCell = PPUtility.xPAW.GetChild("table", _cellID, true);
            }
        }

        /// <summary>
        /// Grid of rows by columns in which every position points to a PPCell. All positions of a
        /// merged region point to the same instance, so walking the grid can meet one cell more
        /// than once.
        /// </summary>
        public class PPTable
        {
            Table _table;
            PPCell[,] Cells;
            int _rows;
            int _cols;
            Slide _slide;
            Shape _shape;
            string _tableID;
            public int Rows { get { return _rows; } }
            public int Cols { get { return _cols; } }
            public string TableID { get { return _tableID; } }

            public string FontName
            {
                get
                {
                    return _shape.TextFrame.TextRange.Font.Name;
                }
            }
            public float FontSize { get { return _shape.TextFrame.TextRange.Font.Size; } }
            public bool FontBold { get { return _shape.TextFrame.TextRange.Font.Bold == Microsoft.Office.Core.MsoTriState.msoTrue; } }
            public bool FontItalic { get { return _shape.TextFrame.TextRange.Font.Italic == Microsoft.Office.Core.MsoTriState.msoTrue; } }
            public float Width { get { return _shape.Width; } }

            /// <summary>
            /// Looked up again on every access, which creates the node if it is missing. Table
            /// attributes share the "table" element name with cells but use the table's own ID.
            /// </summary>
            public Microsoft.Office.Core.CustomXMLNode xTable { get { return PPUtility.xPAW.GetChild("table", _tableID, true); } }
            public int TableType
            {
                get
                {
                    return int.Parse(xTable.GetAttribute(enMetaTags.PAW_NS_TABLE_TYPE, "0"));
                }
                set
                {
                    xTable.SetAttribute(enMetaTags.PAW_NS_TABLE_TYPE, value.ToString());
                }
            }
            public int HeaderColumns
            {
                get
                {
                    return int.Parse(xTable.GetAttribute(enMetaTags.PAW_NS_TABLE_HEADER_COLUMN, "0"));
                }
                set
                {
                    xTable.SetAttribute(enMetaTags.PAW_NS_TABLE_HEADER_COLUMN, value.ToString());
                }
            }

            public int HeaderRows
            {
                get
                {
                    return int.Parse(xTable.GetAttribute(enMetaTags.PAW_NS_TABLE_HEADER_ROW, "0"));
                }
                set
                {
                    xTable.SetAttribute(enMetaTags.PAW_NS_TABLE_HEADER_ROW, value.ToString());
                }
            }

            public bool HasSpeakText
            {
                get
                {
                    return xTable.GetAttribute(enMetaTags.PAW_NS_TABLE_HAS_SPEACKTEXT) == "yes";
                }
                set
                {
                    xTable.SetAttribute(enMetaTags.PAW_NS_TABLE_HAS_SPEACKTEXT, value ? "yes" : "no");
                }
            }

            /// <summary>
            /// Expects "row_col..." text. For example, "2_3_x" returns this[2, 3]. Malformed text
            /// throws a parse or index exception.
            /// </summary>
            public PPCell this[string id]
            {
                get
                {
                    char[] c = { '_' };
                    string[] p = id.Split(c);
                    int i = int.Parse(p[0]);
                    int j = int.Parse(p[1]);
                    return this[i, j];
                }
            }

            /// <summary>
            /// Takes 1-based coordinates into the 0-based array. Values outside the table throw
            /// IndexOutOfRangeException.
            /// </summary>
            public PPCell this[int row, int col]
            {
                get
                {
                    return Cells[row - 1, col - 1];
                }
            }

            /// <summary>
            /// Fills the grid in row-major order. A merged region is recognized when Cell(row,
            /// col).Shape is already a key in CellsData: the first position creates the PPCell, and
            /// later positions only widen its spans. For a 2 by 2 merge at rows 1-2, columns 1-2:
            /// (1,1) creates the cell, (1,2) sets ColSpan 2, (2,1) sets RowSpan 2, and (2,2) keeps
            /// both at 2.
            /// </summary>
            public PPTable(Slide slide, Shape shape)
            {
                _shape = shape;
                _table = shape.Table;
                _slide = slide;
                _tableID = GetShapeID(_slide, _shape, _shape);
                _rows = _table.Rows.Count;
                _cols = _table.Columns.Count;

                Cells = new PPCell[this.Rows, this.Cols];
                Dictionary<Shape, PPCell> CellsData = new Dictionary<Shape, PPCell>();
                for (int row = 1; row <= this.Rows; row++)
                {
                    for (int col = 1; col <= this.Cols; col++)
                    {
                        Cell ppCell = _table.Cell(row, col);
                        // check if is a merge cell
                        PPCell cell;
                        if (CellsData.TryGetValue(ppCell.Shape, out cell))
                        {
                            // Cell is a merge cell get the original Cell
                            cell.RowSpan = Math.Max(cell.RowSpan, row - cell.Row + 1);
                            cell.ColSpan = Math.Max(cell.ColSpan, col - cell.Col + 1);
                        }
                        else
                        {
                            // Cell not found add to dictionary
                            cell = new PPCell(_slide, _shape, this, ppCell, row, col);
                            CellsData[ppCell.Shape] = cell;
                        }
                        // Add cell to table
                        Cells[row - 1, col - 1] = cell;
                    }
                }
            }
        }

        /// <summary>
        /// Shared contract for tagged slide objects. IComparable lets GetOrderedObjects sort them
        /// with List.Sort, using either their stored reading order or their position.
        /// </summary>
        public interface ITaggableObject : IComparable<ITaggableObject>
        {
            string ObjectType { get; }
            Slide Slide { get; set; }
            string ID { get; }
            bool Validated { get; set; }
            bool Artifact { get; set; }
            bool Inline { get; set; }
            bool IsFormula { get; set; }
            string AlternativeText { get; set; }
            string ActualText { get; set; }
            string Language { get; set; }
            string Lang { get; }
            System.Windows.Forms.ListBox ParentList { get; set; }
            int ListIndex { get; set; }
            int Order { get; set; }

            string PDFTag { get; set; }
            string Name { get; }
            float Left { get; }
            float Top { get; }

            void Select();
        }
    }
}
