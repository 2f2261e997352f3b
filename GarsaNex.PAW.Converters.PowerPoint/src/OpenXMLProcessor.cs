/*
 * Reads colours out of a PowerPoint presentation package with the Open XML SDK, so that interop
 * shapes and table cells can be given a back and font colour. The constructor opens either the
 * local file read-only or, for http/https/ftp paths, a temporary copy saved from the interop
 * presentation. It then caches the theme's colour-scheme children and the slide parts sorted by
 * slide order. Public lookups take 1-based slide, shape, table, row and cell positions and find
 * the matching XML element. They resolve colours through shared helpers that turn theme names,
 * bg/tx aliases or hex strings into System.Drawing colours, log any exception and then return an
 * empty ShapeColorScheme. Dispose closes the package and removes any temporary copy.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Presentation;
using Microsoft.Office.Core;
using CommonApp = GarsaNex.PAW.Common.CommonFunctions;
using Color = System.Drawing.Color;
using Path = System.IO.Path;

namespace GarsaNex.PAW.Converters.PowerPoint
{
    /// <summary>
    /// Each instance owns an open package and possibly a temporary file, and both are released only
    /// by Dispose.
    /// </summary>
    public class OpenXMLProcessor : IOpenXMLProcessor, IDisposable
    {
        public static string FullFilePath;
        /// <summary>
        /// Opened read-only for a local path but read-write for the temporary copy.
        /// </summary>
        private readonly PresentationDocument _presentationDocument;
        /// <summary>
        /// Stays null when the package has no presentation part. Because OrderBy is deferred, every
        /// LoadSlideShapes call enumerates and sorts it again.
        /// </summary>
        private IEnumerable<SlidePart> _slideParts;
        /// <summary>
        /// Children of the theme's first colour scheme (slots such as dk1, lt1, accent1), or null
        /// when the theme, its elements or its scheme is absent; in that case every scheme lookup
        /// yields white.
        /// </summary>
        private OpenXmlElementList _colorScemeElements;
        /// <summary>
        /// Set only on the URL path; an empty value makes Dispose skip deletion.
        /// </summary>
        private string _tempFilePath = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenXMLProcessor"/> class.
        /// </summary>
        /// <param name="fullPath">The full path.</param>
        /// <exception cref="System.Exception"></exception>
        public OpenXMLProcessor(string fullPath)
        {
            // For a URL, fullPath itself is not opened; the document comes from the presentation
            // held by PowerPointConverter.PPDoc.
            if (IsUrl(fullPath))
            {
                _presentationDocument = GetDocumentPresentationFromURL();
            }
            else
            {
                _presentationDocument = PresentationDocument.Open(fullPath, false);
            }

            // Only the URL path can produce null here; a failed local open throws from
            // PresentationDocument.Open instead.
            if (_presentationDocument == null)
            {
                throw new Exception("Failed to load the presentation document. Please ensure that the document exists and can be accessed.");
            }

            // Both caches are filled here, before any public lookup can run.
            LoadThemeElements();
            LoadSlideParts();
        }

        /// <summary>
        /// Blank paths and missing files are skipped, and a failed delete is swallowed, so Dispose
        /// never throws from here.
        /// </summary>
        private static void DeleteTempFilePath(string tempFilePath)
        {
            if (!string.IsNullOrWhiteSpace(tempFilePath))
            {
                if (File.Exists(tempFilePath))
                {
                    try
                    {
                        File.Delete(tempFilePath);
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether [is URL] [the specified full path].
        /// </summary>
        /// <param name="fullPath">The full path.</param>
        /// <returns>
        ///   <c>true</c> if [is URL] [the specified full path]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsUrl(string fullPath)
        {
            return fullPath.StartsWith("http://") || fullPath.StartsWith("https://") || fullPath.StartsWith("ftp://");
        }

        private PresentationDocument GetDocumentPresentationFromURL()
        {
            var pres = PowerPointConverter.PPDoc;
            var strTempFile = pres.FullName;

            // The copy keeps the presentation's file name and extension, placed in the user temp
            // folder.
            _tempFilePath = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(strTempFile) + Path.GetExtension(strTempFile));

            try
            {
                // Any failure while saving or opening returns null, which the constructor reports
                // as a load failure.
                pres.SaveCopyAs(_tempFilePath, Microsoft.Office.Interop.PowerPoint.PpSaveAsFileType.ppSaveAsDefault, MsoTriState.msoTriStateMixed);
                return PresentationDocument.Open(_tempFilePath, true);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Loads the theme elements.
        /// </summary>
        private void LoadThemeElements()
        {
            var themePart = _presentationDocument.PresentationPart.ThemePart;

            if (themePart != null)
            {
                // Only the first ThemeElements and its first ColorScheme are used; a missing level
                // leaves _colorScemeElements null.
                var themeElements = themePart.Theme.Elements<ThemeElements>().FirstOrDefault();

                if (themeElements != null)
                {
                    var colorScheme = themeElements.Elements<ColorScheme>().FirstOrDefault();

                    if (colorScheme != null)
                    {
                        _colorScemeElements = colorScheme.ChildElements;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the slide parts.
        /// </summary>
        private void LoadSlideParts()
        {
            var presentationPart = _presentationDocument.PresentationPart;

            if (presentationPart != null)
            {
                // Orders the parts by their position in the slide id list, so index 0 of
                // _slideParts is the first slide shown.
                _slideParts = presentationPart.SlideParts.OrderBy(p => GetSlideNumber(presentationPart, p));
            }
        }

        /// <summary>
        /// Gets the slide number.
        /// </summary>
        /// <param name="presentationPart">The presentation part.</param>
        /// <param name="slidePart">The slide part.</param>
        private int GetSlideNumber(PresentationPart presentationPart, SlidePart slidePart)
        {
            var slideIdList = presentationPart.Presentation.SlideIdList;
            // Matches on relationship id: the SlideId whose r:id equals the id by which the
            // presentation part references this slide part.
            var slideId = slideIdList.Elements<SlideId>().FirstOrDefault(s => (string)s.RelationshipId == presentationPart.GetIdOfPart(slidePart));

            if (slideId != null && slideId.Id.HasValue)
            {
                var slideIndex = 1;

                // The 1-based position is counted over the children up to the matched element,
                // compared by reference. Example: with slide ids referencing rId2, rId5 and rId3,
                // the part for rId3 gets 3.
                foreach (var element in slideIdList.ChildElements)
                {
                    if (element is SlideId currentSlideId && currentSlideId == slideId)
                    {
                        break;
                    }
                    slideIndex++;
                }

                return slideIndex;
            }

            // Returned when the part is not listed or its id has no value, so such parts sort
            // first.
            return 0;
        }

        /// <summary>
        /// Resolves a name in three steps: a theme-slot lookup after alias mapping, then a
        /// zero-padded hex parse, then white. Example: 'tx1' maps to dk1, whose &lt;a:sysClr
        /// val="windowText" .../&gt; yields 'windowText' and therefore black.
        /// </summary>
        private Color GetColorFromScemeName(string scemeName)
        {
            // Without a loaded scheme, even a valid hex string returns white.
            if (_colorScemeElements == null)
            {
                return GetDefaultColor();
            }
            scemeName = SchemeColorMapping(scemeName);

            // The local-name match is case-insensitive, so 'Accent1' finds accent1.
            var color = _colorScemeElements.FirstOrDefault(c => c.LocalName != null && c.LocalName.ToLower() == scemeName.ToLower());

            if (color != null)
            {
                // The slot's colour is the val of its first child, e.g. srgbClr or sysClr.
                var innerXml = color.InnerXml;
                var colorValue = ExtractColorValue(innerXml);
                return ConvertHexToRGB(colorValue);
            }

            // Names shorter than six characters are right-padded with zeros. Example: 'FFF'
            // becomes 'FFF000', giving (255, 240, 0), and an empty name becomes '000000', which is
            // black.
            if (scemeName.Length < 6)
            {
                for (var i = 6 - scemeName.Length; i > 0; i--)
                {
                    scemeName += "0";
                }
            }

            // Longer non-hex names, such as an unknown slot 'accent7', fall through to white.
            if (Regex.IsMatch(scemeName, "^[0-9a-fA-F]{6}$"))
            {
                return ConvertHexToRGB(scemeName);
            }

            return GetDefaultColor();
        }

        private string SchemeColorMapping(string schemeName)
        {
            // bg1, bg2, tx1 and tx2 are mapped onto theme slot names before lookup, as the default
            // colour map does (bg1 lt1, tx1 dk1, bg2 lt2, tx2 dk2). Any other
            // name, including a hex string, passes through unchanged.
            if (schemeName == EnumColorsSchemeMapping.bg1.ToString())
            {
                return EnumColorsScheme.lt1.ToString();
            }
            if (schemeName == EnumColorsSchemeMapping.bg2.ToString())
            {
                return EnumColorsScheme.lt2.ToString();
            }
            if (schemeName == EnumColorsSchemeMapping.tx1.ToString())
            {
                return EnumColorsScheme.dk1.ToString();
            }
            if (schemeName == EnumColorsSchemeMapping.tx2.ToString())
            {
                return EnumColorsScheme.dk2.ToString();
            }

            return schemeName.ToString();
        }

        private Color ConvertHexToRGB(string hexColor)
        {
            // "window" (the system window colour) is checked before the hex test and yields white.
            if (hexColor == "window")
            {
                return Color.FromArgb(255, 255, 255);
            }

            if (!Regex.IsMatch(hexColor, "^[0-9a-fA-F]{6}$"))
            {
                return Color.Black; // Return black if the input is not a valid hex color.
            }

            // Parses the pairs separately: '4472C4' gives 0x44=68, 0x72=114 and 0xC4=196, with
            // alpha 255. No zero-padding happens here, unlike in GetColorFromScemeName.
            var red = Convert.ToInt32(hexColor.Substring(0, 2), 16);
            var green = Convert.ToInt32(hexColor.Substring(2, 2), 16);
            var blue = Convert.ToInt32(hexColor.Substring(4, 2), 16);

            return Color.FromArgb(red, green, blue);
        }

        private static Color GetFontDefaultColor()
        {
            // Used only when a run finds no colour anywhere in its paragraph.
            return Color.Black;
        }

        private static Color GetDefaultColor()
        {
            // Fallback for unresolved scheme names and for a missing theme colour scheme.
            return Color.White;
        }

        /// <summary>
        /// Returns the value of the first val="..." anywhere in the string, so with nested elements
        /// the first one wins. Example: '&lt;a:schemeClr val="accent2"&gt;&lt;a:lumMod
        /// val="75000"/&gt;&lt;/a:schemeClr&gt;' gives 'accent2', while its inner XML alone gives
        /// '75000'.
        /// </summary>
        private string ExtractColorValue(string innerXml)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(innerXml))
                {
                    var startIndex = innerXml.IndexOf("val=\"") + 5;
                    // IndexOf returns -1 when the attribute is absent, which the +5 turns into 4;
                    // this test detects that case.
                    if (startIndex < 5)
                    {
                        return string.Empty;
                    }
                    // An unterminated value makes endIndex -1 and Substring throw; the catch turns
                    // that into an empty string.
                    var endIndex = innerXml.IndexOf("\"", startIndex);
                    return innerXml.Substring(startIndex, endIndex - startIndex);
                }
            }
            catch
            {
                //ignored
            }

            return string.Empty;
        }

        #region Get Shapes

        private SlidePart LoadSlideShapes(int pg)
        {
            // Zero-based position in the sorted list; past the end this returns null.
            return _slideParts.ElementAtOrDefault(pg);
        }

        /// <summary>
        /// Gets the shape back color.
        /// </summary>
        /// <param name="slideNum">The slide num.</param>
        /// <param name="shapeIndex">Index of the shape.</param>
        /// <param name="shape">The shape.</param>
        /// <returns>Shape color scheme object</returns>
        public CommonApp.ShapeColorScheme GetShapeBackColor(int slideNum, int shapeIndex, Microsoft.Office.Interop.PowerPoint.Shape shape)
        {
            try
            {
                // Public slide numbers are 1-based, the cached list 0-based.
                var slidePart = LoadSlideShapes(slideNum - 1);

                if (slidePart != null)
                {
                    // Only direct p:sp children of the first shape tree are considered, so shapes
                    // in groups, pictures and graphic frames are not counted by shapeIndex.
                    var shapeTree = slidePart.Slide.Descendants<ShapeTree>().FirstOrDefault();

                    if (shapeTree != null)
                    {
                        var shapes = shapeTree.Elements<DocumentFormat.OpenXml.Presentation.Shape>();
                        // A shape is chosen by its text first: the first shape whose text contains
                        // the interop shape's text. Empty interop text matches no shape by text.
                        // Reading TextFrame throws for shapes without a text frame, and that
                        // exception is logged by the catch below.
                        string text = shape.TextFrame.TextRange.Text;
                        var currentShape = text.Length > 0 ? shapes.FirstOrDefault(t => t.InnerText.Contains(text)) : null;
                        var shape2 = shapes.ElementAtOrDefault(shapeIndex - 1);
                        // In effect a text match wins whenever there is one: it replaces the
                        // positional shape when that shape differs or is out of range. Example:
                        // interop text 'Q3' picks the first shape containing 'Q3 results', even if
                        // shapeIndex points elsewhere.
                        if (currentShape != null && shape2 != null && currentShape != shape2 || (currentShape != null && shape2 == null))
                        {
                            shape2 = currentShape;
                        }
                        if (shape2 != null)
                        {
                            return GetShapeColorScheme(shape2);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                GarsaNex.PAW.Common.ErrorLogger.LogException(exc);
            }
            return new CommonApp.ShapeColorScheme();
        }

        /// <summary>
        /// Returns only the font and highlight colours of a table cell's first paragraph; the
        /// cell's own fill is not read. tableIndex counts every graphic frame in the shape tree, so
        /// with frames [chart, table] the table is index 2, and index 1 yields an empty scheme.
        /// </summary>
        public CommonApp.ShapeColorScheme GetCellShapeShcemeColor(int slideNum, int tableIndex, int rowIndex, int cellIndex)
        {
            try
            {
                var slidePart = LoadSlideShapes(slideNum - 1);

                if (slidePart != null)
                {
                    var shapeTree = slidePart.Slide.Descendants<ShapeTree>().FirstOrDefault();

                    if (shapeTree != null)
                    {
                        var gframe = shapeTree.Elements<DocumentFormat.OpenXml.Presentation.GraphicFrame>()
                                              .ElementAtOrDefault(tableIndex - 1);

                        // Graphic data whose first child is not a table, e.g. a chart, ends the
                        // lookup with an empty scheme.
                        if (gframe != null && gframe.Graphic.GraphicData != null && gframe.Graphic.GraphicData.FirstChild is Table table)
                        {
                            var firstChild = gframe.Graphic.GraphicData.GetFirstChild<Table>();
                            if (firstChild != null)
                            {
                                var row = firstChild.Elements<TableRow>()
                                                    .ElementAtOrDefault(rowIndex - 1);

                                if (row != null)
                                {
                                    var cell = row.Elements<TableCell>()
                                                  .ElementAtOrDefault(cellIndex - 1);

                                    if (cell != null)
                                    {
                                        var cellText = cell.InnerText;

                                        var textBody = cell.TextBody;

                                        return GetTextBodyFontColor(textBody);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                GarsaNex.PAW.Common.ErrorLogger.LogException(exc);
            }

            return new CommonApp.ShapeColorScheme();
        }

        /// <summary>
        /// Takes colours from the first source present: an explicit solid fill in spPr, then the
        /// shape style's references, then the text body alone. Each branch also reads the text
        /// font, and a gradient or no-fill in spPr is not a solid fill, so such shapes fall to the
        /// style branch.
        /// </summary>
        private CommonApp.ShapeColorScheme GetShapeColorScheme(DocumentFormat.OpenXml.Presentation.Shape shape)
        {
            var shapeColorSceme = new CommonApp.ShapeColorScheme();
            var shapeProperties = shape.Elements<DocumentFormat.OpenXml.Presentation.ShapeProperties>().FirstOrDefault();
            if (shapeProperties != null)
            {
                var solidFill = shapeProperties.Elements<SolidFill>().FirstOrDefault();
                if (solidFill != null)
                {
                    return GetSolidFillScheme(shape, shapeColorSceme, solidFill);
                }
            }

            var shapeStyle = shape.Elements<DocumentFormat.OpenXml.Presentation.ShapeStyle>().FirstOrDefault();
            if (shapeStyle != null)
            {
                return GetShapeStyleScheme(shape, shapeColorSceme, shapeStyle);
            }

            var textBody = shape.Elements<DocumentFormat.OpenXml.Presentation.TextBody>().FirstOrDefault();
            if (textBody != null)
            {
                GetTextBodyFontColor(shape, ref shapeColorSceme);
                return shapeColorSceme;
            }
            // A shape with none of these sources yields an empty scheme.
            return new CommonApp.ShapeColorScheme();
        }

        private CommonApp.ShapeColorScheme GetShapeStyleScheme(DocumentFormat.OpenXml.Presentation.Shape shape, CommonApp.ShapeColorScheme shapeColorSceme,
            DocumentFormat.OpenXml.Presentation.ShapeStyle shapeStyle)
        {
            // fillRef and fontRef each hold one colour child, e.g. <a:schemeClr val="accent1"/>,
            // whose val is resolved through the theme.
            var innerXmlFont = shapeStyle.FontReference.InnerXml;
            var innerXmlFill = shapeStyle.FillReference.InnerXml;

            var colorValue = ExtractColorValue(innerXmlFill);
            shapeColorSceme.BackColor = GetColorFromScemeName(colorValue);

            var fontValue = ExtractColorValue(innerXmlFont);
            shapeColorSceme.FontColor = GetColorFromScemeName(fontValue);
            // The text body is read last, so any font colour it sets replaces the style's,
            // including the black fallback when the first run has no child properties.
            GetTextBodyFontColor(shape, ref shapeColorSceme);
            return shapeColorSceme;
        }

        /// <summary>
        /// A scheme colour goes through alias mapping and theme lookup. Any other colour's first
        /// val is parsed as hex directly, so an srgbClr 'FF0000' gives red and a sysClr
        /// 'windowText' gives black.
        /// </summary>
        private CommonApp.ShapeColorScheme GetSolidFillScheme(DocumentFormat.OpenXml.Presentation.Shape shape, CommonApp.ShapeColorScheme shapeColorSceme, SolidFill solidFill)
        {
            if (solidFill.SchemeColor != null)
            {
                var schemeColorStyle = (string)solidFill.SchemeColor.Val;
                shapeColorSceme.BackColor = GetColorFromScemeName(schemeColorStyle);
            }
            else
            {
                var colorValue = ExtractColorValue(solidFill.InnerXml);
                shapeColorSceme.BackColor = ConvertHexToRGB(colorValue);
            }
            GetTextBodyFontColor(shape, ref shapeColorSceme);

            return shapeColorSceme;
        }

        /// <summary>
        /// Writes back through ref because HandleTextParagraph may return a new instance; only the
        /// first paragraph of the first p:txBody is read.
        /// </summary>
        private void GetTextBodyFontColor(DocumentFormat.OpenXml.Presentation.Shape shape, ref CommonApp.ShapeColorScheme shapeColorSceme)
        {
            var txtBody = shape.Elements<DocumentFormat.OpenXml.Presentation.TextBody>().FirstOrDefault();
            if (txtBody != null)
            {
                var paragraph = txtBody.Elements<DocumentFormat.OpenXml.Drawing.Paragraph>().FirstOrDefault();
                shapeColorSceme = HandleTextParagraph(shapeColorSceme, paragraph);
            }
        }

        /// <summary>
        /// Run-property children set FontColor from a solid fill and BackColor from a highlight; a
        /// run without such children falls back to the first val in the whole paragraph. A
        /// paragraph with no run, e.g. an empty one, leaves the scheme unchanged, even when it is
        /// null.
        /// </summary>
        private CommonApp.ShapeColorScheme HandleTextParagraph(CommonApp.ShapeColorScheme shapeColorSceme, DocumentFormat.OpenXml.Drawing.Paragraph textPargraph)
        {
            if (textPargraph != null)
            {
                var paragrapChildElements = textPargraph.GetFirstChild<DocumentFormat.OpenXml.Drawing.Run>();
                // Colours are read from the paragraph's first run, after any paragraph properties.
                if (paragrapChildElements != null && paragrapChildElements is DocumentFormat.OpenXml.Drawing.Run)
                {
                    var firstChild = (DocumentFormat.OpenXml.Drawing.Run)paragrapChildElements;

                    if (shapeColorSceme == null)
                    {
                        shapeColorSceme = new CommonApp.ShapeColorScheme();
                    }

                    if (firstChild != null)
                    {
                        // Run properties that carry only attributes, such as lang, have no
                        // children and take the paragraph fallback.
                        if (firstChild.RunProperties?.ChildElements != null && firstChild.RunProperties.ChildElements.Count > 0)
                        {
                            // Children are handled in document order and none stops the loop, so a
                            // later fill or highlight overrides an earlier one.
                            foreach (var childElements in firstChild.RunProperties.ChildElements)
                            {
                                if (childElements is DocumentFormat.OpenXml.Drawing.SolidFill)
                                {
                                    var fillElements = childElements as SolidFill;
                                    if (fillElements.ChildElements != null && fillElements.ChildElements.Count > 0)
                                    {
                                        var firstElement = fillElements.ChildElements.FirstOrDefault();
                                        if (firstElement != null)
                                        {
                                            // A self-closing colour such as <a:srgbClr
                                            // val="FF0000"/> has empty inner XML, and a scheme
                                            // colour's own val is its name, so both read the
                                            // element's own tag. Example: <a:schemeClr val="tx1"/>
                                            // gives 'tx1', which maps to dk1.
                                            if (string.IsNullOrWhiteSpace(firstElement.InnerXml) || fillElements.ChildElements.FirstOrDefault() is SchemeColor)
                                            {
                                                var colorValue = ExtractColorValue(firstElement.OuterXml);
                                                shapeColorSceme.FontColor = GetColorFromScemeName(colorValue);

                                            }
                                            else
                                            {
                                                var colorValue = ExtractColorValue(firstElement.InnerXml);
                                                shapeColorSceme.FontColor = GetColorFromScemeName(colorValue);
                                            }
                                        }
                                    }
                                }

                                // A highlight replaces any back colour set earlier;
                                // <a:highlight><a:srgbClr val="FFFF00"/></a:highlight> gives
                                // yellow.
                                if (childElements is Highlight)
                                {
                                    var highlight = childElements as Highlight;
                                    var highlightColorValue = ExtractColorValue(highlight.OuterXml);
                                    shapeColorSceme.BackColor = GetColorFromScemeName(highlightColorValue);
                                }
                            }
                        }
                        else
                        {
                            // Any val attribute in the paragraph counts here, including one in
                            // paragraph properties before the run.
                            var innerXml = textPargraph.InnerXml;
                            var colorValue = ExtractColorValue(innerXml);
                            if (string.IsNullOrWhiteSpace(colorValue))
                            {
                                // When no colour is found, the font falls back to black and is
                                // flagged so that callers may replace it.
                                shapeColorSceme.FontColor = GetFontDefaultColor();
                                shapeColorSceme.CanOverwriteFontColor = true;
                            }
                            else
                            {
                                shapeColorSceme.FontColor = GetColorFromScemeName(colorValue);
                            }
                        }
                    }
                }
            }

            return shapeColorSceme;
        }

        /// <summary>
        /// Used for table cells, whose text body is the DrawingML a:txBody rather than p:txBody; it
        /// starts from a fresh scheme each time.
        /// </summary>
        private CommonApp.ShapeColorScheme GetTextBodyFontColor(DocumentFormat.OpenXml.Drawing.TextBody textBody)
        {
            var colorSchemes = new CommonApp.ShapeColorScheme();
            var firstParagraphChild = textBody.Elements<DocumentFormat.OpenXml.Drawing.Paragraph>().FirstOrDefault();
            colorSchemes = HandleTextParagraph(colorSchemes, firstParagraphChild);
            return colorSchemes;
        }

        #endregion Get Shape Colors

        #region OpenXMLProcessor Dispose Method

        /// <summary>
        /// Disposes OpenXmlPackage object
        /// </summary>
        public void Dispose()
        {
            // The package is closed before the copy is deleted, because the open package holds the
            // file; deleting first would fail silently and leave the copy behind.
            _presentationDocument.Dispose();
            DeleteTempFilePath(_tempFilePath);
        }

        #endregion OpenXMLProcessor Dispose Method
    }
}
