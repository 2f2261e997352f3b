/*
 * Turns one wide-character text-output record into PDF text that is either placed inside a matched
 * tag or marked as an artifact. The constructor reads the record fields. WritePDF gets the text
 * from glyph indices or from Base64 UTF-16 bytes, then works out per-character advances and aligns
 * the reference point by GSObject.TextAlign. It then builds a page-space box, looks up a tag there
 * and writes the text. Font, color and transform come from the shared GSObject.
 * EMFXmlWriter.LastUsedFont carries the font between records, and GSObject.LastPrintedCharInfo
 * remembers the last single character for duplicate detection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.EmfParser.EmfObjects;
using log4net;
using System.Xml;
using GDIDraw = GarsaNex.PAW.EmfParser.EmfRecords.TextAlignmentMode;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    class EMR_EXTTEXTOUTW : EmRecord
    {
        log4net.ILog log = LogManager.GetLogger(typeof(EMR_EXTTEXTOUTW));
        #region Constructors
        /// <summary>
        /// Reads the fields in record layout order: bounds, graphics mode, the two scale factors,
        /// then the text payload. The graphics mode is read back in WritePDF as iGraphicsModeID.
        /// initializeCodePage runs first so that isUnicode has its table.
        /// </summary>
        public EMR_EXTTEXTOUTW(EMFXmlWriter parent)
            : base(parent)
        {
            initializeCodePage();
            this["Bounds"] = new RectL(this, "Bounds");
            this.AddEnumAttribute("iGraphicsMode", (enGraphicsMode)this.GetInt32());
            this["exScale"] = this.GetFloat();
            this["eyScale"] = this.GetFloat();
            this["mrtext"] = new EmrText(this, DataArray, "mrtext");
        }

        /// <summary>
        /// Set of code points above 255 that CP1252 still covers; isUnicode treats such chars like
        /// chars up to 255. The keys are boxed ints, so a lookup must cast a char to int, as
        /// isUnicode does, or it will never match.
        /// </summary>
        static Hashtable CP1252Chars = new Hashtable();
        static bool initialized = false;
        /// <summary>
        /// Every constructor calls this, but the static flag fills the table only on the first call
        /// and makes later calls return at once.
        /// </summary>
        static void initializeCodePage()
        {
            if (initialized) return;
            initialized = true;
            CP1252Chars[0x0152] = true; // LATIN CAPITAL LIGATURE OE
            CP1252Chars[0x0153] = true; // LATIN SMALL LIGATURE OE
            CP1252Chars[0x0160] = true; // LATIN CAPITAL LETTER S WITH CARON
            CP1252Chars[0x0161] = true; // LATIN SMALL LETTER S WITH CARON
            CP1252Chars[0x0178] = true; // LATIN CAPITAL LETTER Y WITH DIAERESIS
            CP1252Chars[0x017D] = true; // LATIN CAPITAL LETTER Z WITH CARON
            CP1252Chars[0x017E] = true; // LATIN SMALL LETTER Z WITH CARON
            CP1252Chars[0x0192] = true; // LATIN SMALL LETTER F WITH HOOK
            CP1252Chars[0x02C6] = true; // MODIFIER LETTER CIRCUMFLEX ACCENT
            CP1252Chars[0x02DC] = true; // SMALL TILDE
            CP1252Chars[0x2013] = true; // EN DASH
            CP1252Chars[0x2014] = true; // EM DASH
            CP1252Chars[0x2018] = true; // LEFT SINGLE QUOTATION MARK
            CP1252Chars[0x2019] = true; // RIGHT SINGLE QUOTATION MARK
            CP1252Chars[0x201A] = true; // SINGLE LOW-9 QUOTATION MARK
            CP1252Chars[0x201C] = true; // LEFT DOUBLE QUOTATION MARK
            CP1252Chars[0x201D] = true; // RIGHT DOUBLE QUOTATION MARK
            CP1252Chars[0x201E] = true; // DOUBLE LOW-9 QUOTATION MARK
            CP1252Chars[0x2020] = true; // DAGGER
            CP1252Chars[0x2021] = true; // DOUBLE DAGGER
            CP1252Chars[0x2026] = true; // HORIZONTAL ELLIPSIS
            CP1252Chars[0x2030] = true; // PER MILLE SIGN
            CP1252Chars[0x2039] = true; // SINGLE LEFT-POINTING ANGLE QUOTATION MARK
            CP1252Chars[0x203A] = true; // SINGLE RIGHT-POINTING ANGLE QUOTATION MARK
            CP1252Chars[0x20AC] = true; // EURO SIGN
            CP1252Chars[0x2122] = true; // TRADE MARK SIGN
        }
        #endregion

        #region Public Methods
        protected override bool WritePDF()
        {
            // Declared outside the try so that the catch block can still log the payload and the
            // font face when the failure happens partway through.
            EmrText emrText = null;
            LogFont lf = null;
            try
            {
                // Paired with RestoreState(-1) in the finally block, which runs on every exit
                // path, including the early returns and a rethrown exception.
                PDF.GSObject.SaveState(-1, null);

                RectL rcl = this["Bounds"] as RectL;
                EmrText txt = this["mrtext"] as EmrText;
                emrText = txt;

                // When GSObject has a current font it becomes the shared LastUsedFont for later
                // records and for FontHeight; when it has none, the last font any text record used
                // is taken instead.
                LogFont curF = PDF.GSObject.CurrentFont as LogFont;
                if (curF != null)
                {
                    EMFXmlWriter.LastUsedFont = curF;
                }
                else
                {
                    curF = EMFXmlWriter.LastUsedFont;
                }
                lf = curF;

                enGraphicsMode world = (enGraphicsMode)this.GetUINT32Attribute("iGraphicsModeID");
                float exScale = this.GetFloatAttribute("exScale");
                float eyScale = this.GetFloatAttribute("eyScale");
                float flScale = exScale / eyScale;

                UnicodeEncoding unicode = new UnicodeEncoding();
                string text = "";
                // Glyph indices are mapped back to code points through the PDF content byte after
                // the font is switched to its Unicode form. ConvertFromUtf32 turns code points
                // above 0xFFFF into surrogate pairs.
                if (txt.UseGlyphs)
                {
                    curF.SelectUnicode();
                    int[] glyphs = txt["Glyphs"] as int[];
                    foreach (int unicodeChar in PDF.writer.DirectContent.ConvertGlyphsToChars(glyphs))
                    {
                        text += char.ConvertFromUtf32(unicodeChar);
                    }
                }
                else
                {
                    curF.Select();
                    byte[] bytes = Convert.FromBase64String(txt["text"] as string);
                    // The payload is decoded as UTF-16 little-endian, the default of
                    // UnicodeEncoding. A two-byte payload starting with 0x20 whose second byte is
                    // neither 0x00 nor 0x20 would decode to one char outside Basic Latin (20 41
                    // gives U+4120), so it is drawn as a single space instead.
                    byte[] specials = { 0x00, 0x20 };


                    // this is a special case
                    if (bytes != null && bytes.Length == 2 &&
                        bytes.FirstOrDefault() == 0x20 &&
                        !specials.Contains(bytes.LastOrDefault()))
                    {
                        text = " ";            // unicode has problem with that element
                    }
                    else
                    {
                        text = unicode.GetString(bytes);
                    }
                }
                // Nothing is drawn for empty text, and, when the host app is PowerPoint, nothing
                // is drawn for whitespace-only text either.
                if (text.Length == 0 || (text.Trim().Length == 0 && Globals.AppType == Globals.enOfficeAppType.PowerPoint))
                {
                    return true;
                }

                // The console has problems with colors close to black
                iTextSharp.text.BaseColor cOrg = null;
                // When the text color differs from the fill color, the fill is switched to the
                // text color so the glyphs are painted in it. cOrg keeps the old fill so it can be
                // put back once the text has been written.
                if (!GSObject.CurrentTextColor.Equals(GSObject.currentFillColor))
                {
                    cOrg = GSObject.currentFillColor;
                    GSObject.SetColorFill(GSObject.CurrentTextColor);
                }
                // The Unicode encoding is chosen for glyph text and for text with any char above
                // 255 that is not in CP1252Chars. In every other case the encoding picked by
                // Select above stays.
                if (txt.UseGlyphs || isUnicode(text)) lf.SelectUnicode();

                // The spacing attribute is a comma list of per-character advances in logical
                // units. Each advance is converted to points (times 72, divided by LogicalDpiX)
                // for writing. spacingtotal keeps the raw sum for alignment and bounds. Example:
                // "10,12,8" at 96 dpi gives [7.5, 9, 6] and a total of 30. An empty or non-numeric
                // entry makes float.Parse throw, which the catch block logs and rethrows.
                string[] spacingText = (txt["spacing"] as string).Split(',');
                float[] spacing = new float[spacingText.Length];
                float spacingtotal = 0f;
                for (int x = 0; x < spacingText.Length; x++)
                {
                    float space = float.Parse(spacingText[x]);
                    spacing[x] = space * 72 / GSObject.LogicalDpiX;
                    spacingtotal += space;
                }

                PointL point = txt["Reference"] as PointL;

                // CurrentFontOrientation is treated as degrees and converted to radians for the
                // rotation matrix built further down.
                float angle = (GSObject.CurrentFontOrientation * (float)Math.PI) / 180.0f;
                float scale = GSObject.LogicalDpiX / PPI;
                // fontH is the top of the font bounding box and fontD is the descent, both at the
                // current font size; they drive top and bottom alignment.
                float fontH = curF.BaseFont.GetFontDescriptor(BaseFont.BBOXURY, curF.FontSize);
                float fontD = curF.BaseFont.GetFontDescriptor(BaseFont.DESCENT, curF.FontSize);

                // Calculating X position based on alignment
                float w = spacingtotal;
                // ry holds the reference X and rx holds the reference Y; the rest of the method
                // uses the names this way.
                float ry = point.X;
                float rx = point.Y;

                // Horizonal Alignment
                float newX = 0f;
                float newY = 0f;
                // The horizontal shift uses the raw advance total: centered text moves left by
                // half of it, right-aligned text by all of it, and left alignment leaves it at
                // zero. Example: w = 30 with TA_CENTER gives newX = -15. TA_CENTER is tested
                // first, so a value that matches both masks is treated as centered.
                if ((GSObject.TextAlign & GDIDraw.TA_CENTER) == GDIDraw.TA_CENTER)
                {
                    newX = -w / 2f;
                }
                else if ((GSObject.TextAlign & GDIDraw.TA_RIGHT) == GDIDraw.TA_RIGHT)
                {
                    newX = -w;
                }
                // Vertical Alignment
                if ((GSObject.TextAlign & GDIDraw.TA_BASELINE) == GDIDraw.TA_BASELINE)
                {
                    newY = 0;
                }
                else
                {
                    // Baseline alignment leaves the point as it is; bottom uses the descent and
                    // top uses the bounding-box top. rx -= newY then moves the point by that
                    // amount. Example: TA_TOP with fontH = 9 gives newY = -9, so rx grows by 9.
                    if ((GSObject.TextAlign & GDIDraw.TA_BOTTOM) == GDIDraw.TA_BOTTOM)
                        newY = -fontD;
                    else //TA_TOP
                        newY = -fontH;
                }

                // The shifts are applied here so that the synthesized bounds and the final write
                // both start from the aligned point.
                ry += newX;
                rx -= newY;

                // This check uses the corner of the record bounds rather than the aligned point.
                // It has to run once per record, because it updates LastPrintedCharInfo.
                bool artifact = CheckForArtifact(text, fontH, rcl.X1, rcl.Y1, w);

                // Calculate the coordinates based on min and max point of the glyphs or connected rectangle
                float minX;
                float minY;
                float maxX;
                float maxY;
                // In advanced graphics mode, or when the bounds have -1 as width or height, the
                // box is built from the aligned point. Its width is w, and its vertical extent
                // comes from the bounding-box bottom, the ascent, the bounding-box top and the
                // descent. In every other case the record bounds are used as they are.
                if (world == enGraphicsMode.GM_ADVANCED || rcl.Width == -1 || rcl.Height == -1)     // 'GM_ADVANCED' or valid bounds are not provided by EMF
                {
                    float ascent = curF.BaseFont.GetFontDescriptor(BaseFont.ASCENT, curF.FontSize);        // in Glyph format
                    float descent = curF.BaseFont.GetFontDescriptor(BaseFont.DESCENT, curF.FontSize);      // in Glyph format
                    float bboxLly = curF.BaseFont.GetFontDescriptor(BaseFont.BBOXLLY, curF.FontSize);      // in Glyph format
                    float bbox = curF.BaseFont.GetFontDescriptor(BaseFont.BBOXURY, curF.FontSize);         // in Glyph format

                    minX = ry;
                    minY = rx + bboxLly - ascent;
                    maxX = ry + w;
                    maxY = rx + bbox + descent;
                }
                else
                {
                    minX = rcl.X1;
                    minY = rcl.Y1;
                    maxX = rcl.X2;
                    maxY = rcl.Y2;
                }

                // Transofrm is used to transforms the page to print based on XForm and ascending values, to get absolute coordiantes.
                PDF.GSObject.Transform(ref minX, ref minY);
                PDF.GSObject.Transform(ref maxX, ref maxY);

                // [minY, maxY] starts from bottom
                minY = PDF.GSObject.PAGEHEIGHT - minY;
                maxY = PDF.GSObject.PAGEHEIGHT - maxY;

                // Text whose box IsInsideFormTag reports true for is not written at all.
                if (PDF.IsInsideFormTag(minX, minY, maxX, maxY))
                {
                    return true;
                }

                // tx is the aligned start on the page and txAdv1 is its end, found by scaling the
                // advance total with VTransformX; both feed the off-page test below.
                float tx = ry;
                float ty = rx;
                float txAdv = GSObject.VTransformX(w);
                GSObject.Transform(ref tx, ref ty);
                float txAdv1 = tx + txAdv;

                if (Globals.AppType == Globals.enOfficeAppType.PowerPoint)
                {
                    // There is not clipping in PowerPoint.... so we need to allow the char to be outside the page
                }
                else
                {
                    // Outside PowerPoint, the text is skipped in any of these cases: its box
                    // touches or crosses a page edge, it starts beyond the right edge, it ends at
                    // or before the left edge, or it is a single character starting left of the
                    // page.
                    if (minY <= 0 || maxY >= PDF.GSObject.PAGEHEIGHT || minX >= PDF.GSObject.PAGEWIDTH || maxX <= 0 ||
                        tx > PDF.GSObject.PAGEWIDTH || txAdv1 <= 0 || (text.Length == 1 && tx < 0))
                    {
                        return true;
                    }
                }

                TaggingInfo tag = null;
                // For sub-EMF records, the tag is looked up with Y flipped back and with the text
                // passed in. On the main page a location lookup is used instead. It makes up to
                // nine attempts, widening the box by one unit on each side after each miss, and
                // stops as soon as a tag is found or StringUtility.IsStringEmpty reports the text
                // empty.
                if (SubEMFProcessing)
                {
                    tag = PDF.GetTag(minX, (PDF.GSObject.PAGEHEIGHT - minY), maxX, (PDF.GSObject.PAGEHEIGHT - maxY), text);
                }
                else
                {
                    // Adding "i" adjustment to avoid rare geometry issues (bad geometry or realy off-default parameters for EMF tags)
                    for (int i = 1; i < 10; i++)
                    {
                        tag = PDF.GetTagAtLocation(minX, minY, maxX, maxY, true, false);
                        if (tag != null || StringUtility.IsStringEmpty(text))
                            break;
                        // Y has been flipped, so the Y steps run opposite to the X steps; when
                        // minY is the larger value after the flip, minY++ and maxY-- widen the
                        // box.
                        minX--; minY++; maxX++; maxY--;
                    }
                }

                if (tag != null)
                {
                    // Adds the length of each record's text matched to this tag to the tag's
                    // UsedLength.
                    tag.UsedLength += text.Length;
                }

                // The aligned reference point is moved to page space only now, because the bounds
                // above needed it in logical units.
                GSObject.Transform(ref ry, ref rx);

                // Calculating Matrix
                Matrix mtxBase = new Matrix(1, 0, 0, -1, 0, 0) *                                      //YReflection for PDF
                            GSObject.CTM*
                            new Matrix(1, 0, 0, -1, RectanglePositionX, RectanglePositionY + GSObject.PAGEHEIGHT);      //rotation angle and offset positioning

                // The base matrix flips Y for PDF, applies the world transform CTM, and maps back
                // using the rectangle offset and the page height. The rotation matrix then turns
                // the text by the font orientation.
                Matrix mtxAngle = new Matrix((float)Math.Cos(angle), (float)Math.Sin(angle), (float)-Math.Sin(angle), (float)Math.Cos(angle), 0, 0);

                Matrix mtx = mtxBase * mtxAngle;

                // This scaling value is passed to writeTextToBuffer in every write below.
                float scaling = curF.Scaling;

                if (curF.GetBoolAttribute("SoftItalic"))
                {

                    // A horizontal shear of 0.25 slants the glyphs to fake italics for fonts
                    // marked SoftItalic.
                    Matrix mtxItalic = new Matrix(
                                       1f, 0f,
                                      0.25f, 1f, 0, 0);

                    mtx = mtx * mtxItalic;
                }

                // SoftBold fonts get a faked bold by filling and stroking in the text color at
                // line width 0.8. When Weight is above 800, the normal rendering mode is kept
                // instead.
                if (curF.GetBoolAttribute("SoftBold"))
                {

                    if (curF.GetInt32Attribute("Weight") > 800)
                    {
                        PDF.OW.SetTextRenderingMode(GSObject.textRenderingMode);
                    }
                    else
                    {
                        PDF.OW.SetTextRenderingMode(PdfContentByte.TEXT_RENDER_MODE_FILL_STROKE);
                        PDF.GSObject.SetRGBColorStroke(GSObject.CurrentTextColor.R, GSObject.CurrentTextColor.G, GSObject.CurrentTextColor.B);
                        PDF.OW.SetLineWidth(0.8f);
                    }
                }
                else
                {
                    PDF.OW.SetTextRenderingMode(GSObject.textRenderingMode);
                }


                // Two kinds of text are written as artifacts instead of tagged content: duplicate
                // characters found by CheckForArtifact, and whitespace matched to a tag that has
                // no Coverdtext.
                if (artifact || (tag != null && tag.Coverdtext == null && string.IsNullOrWhiteSpace(text)))
                {
                    int order = 0;
                    if (tag != null)
                    {
                        // 10.3.2020. - by expectation PDFIUM doesn't render inserda of space CHAR text inside of bounding box, only outside of it.
                        //            - because of that reason in artifact case we need to provide at least paritialy fireing point outside of bounding box,
                        //            - this target we can reach by droping last bounding box in collection for specific graphic char.
                        //            - there is still a case where, total length of filled text is of this character length.
                        if (tag.Bounds.Count > 0)
                        {
                            tag.Bounds.Remove(tag.Bounds.Last());
                        }

                        string sOrder = tag.Tag.GetXMLAttributeValue(enMetaTags.Order);
                        if (sOrder != null && sOrder.Length > 0)
                        {
                            // int.Parse throws on a non-numeric Order value; the outer catch then
                            // logs the error and rethrows it.
                            order = int.Parse(sOrder);
                        }

                        PDF.writer.BeginArtifact(tag.GetBounds(), "", "", order);
                        // even if Bounds is empty, it's important to set the ArtifactRectangle based on PAW info

                    }
                    else
                    {
                        PDF.writer.BeginArtifact(new RectangleF(0, 0, 0, 0), "", "", order);
                        // should not happen
                    }
                    // Each BeginArtifact in this branch is closed by EndMarkedContentSequence
                    // right after the write, which keeps the marked-content sequences balanced.
                    PDF.OW.writeTextToBuffer(mtx, scaling, ry, rx, CB as PdfTemplate, text, spacing);
                    PDF.writer.EndMarkedContentSequence();
                }
                else
                {
                    // Without a tag, a lone space or carriage return is dropped. Any other text
                    // becomes a Pagination artifact whose glyphs are written only when the font
                    // height fits within the record bounds. The marked sequence is opened and
                    // closed in both cases.
                    if (tag == null)
                    {
                        if (text != " " && text != "\r")
                        {
                            // If NO Tag is assigned, there is a chance that text is splitted between multiple rows.
                            // As a result, anything outside of CLIP with proper tag will be suppressed (mainly it caused of missed Tag Header line)

                            PDF.writer.BeginArtifact(new RectangleF(0, 0, 0, 0), "Pagination", "", 0);

                            if (!IsTextClippedByProvidedBounds(rcl))
                            {
                                PDF.OW.writeTextToBuffer(mtx, scaling, ry, rx, CB as PdfTemplate, text, spacing);
                            }

                            PDF.writer.EndMarkedContentSequence();
                        }
                        return true;
                    }

                    ArrayList textSections = null;
                    // Glyph text becomes a single section at the aligned point with its spacing
                    // unchanged. Character text is padded as needed and then split into sections
                    // by StringUtility.GetTextSections.
                    if (txt.UseGlyphs)
                    {
                        textSections = new ArrayList();
                        TextSectionInfo section = new TextSectionInfo(
                           text,
                           false,
                           ry,
                           rx,
                           spacing);
                        textSections.Add(section);
                    }
                    else
                    {
                        // What if string starts and ends with whitespaces - if so there is interculations in spacing for the string
                        // and information about spaces that needs to be taken into consideration.
                        int spacesStart = text.TakeWhile(Char.IsWhiteSpace).Count();
                        int spacesEnd = text.Reverse().TakeWhile(Char.IsWhiteSpace).Count();

                        // extraSpaces counts the leading and trailing spaces the tag expects
                        // beyond those already in the text. Each missing space is added with
                        // spacing[0] as its advance, and each leading one also moves ry left by
                        // that advance. Example: BeingSpaces 2, text " ab", EndSapces 0, spacing
                        // [5,6,7] gives sStart 1, spacing [5,5,6,7], text "  ab", and ry reduced
                        // by 5.
                        int extraSpaces = Math.Max(0, tag.BeingSpaces - spacesStart) + Math.Max(0, tag.EndSapces - spacesEnd);
                        if (spacing.Length != 0) // WindwosAnalysticsGaphs - empty arrays for Adobe Reader XI
                        {
                            if (tag.BeingSpaces > 0 || tag.EndSapces > 0)
                            {
                                if (extraSpaces > 0)
                                {

                                    int sStart = Math.Max(0, tag.BeingSpaces - spacesStart);
                                    // sEnd is not clamped at zero. When the text already has more
                                    // trailing spaces than the tag expects, sEnd is negative and
                                    // its loop does nothing.
                                    int sEnd = tag.EndSapces - spacesEnd;
                                    float[] orgSpecing = new float[spacing.Length + extraSpaces];
                                    for (int x = 0; x < sStart; x++)
                                    {
                                        orgSpecing[x] = spacing[0];
                                        text = " " + text;
                                        ry -= spacing[0];
                                    }
                                    for (int x = 0; x < sEnd; x++)
                                    {
                                        orgSpecing[orgSpecing.Length - x - 1] = spacing[0];
                                        text += " ";
                                    }
                                    try
                                    {
                                        // The original advances are placed after the leading
                                        // padding entries, so they sit between the added leading
                                        // and trailing entries.
                                        Array.Copy(spacing, 0, orgSpecing, sStart, spacing.Length);
                                    }
                                    catch { }
                                    spacing = orgSpecing;
                                }
                            }
                        }
                        textSections = StringUtility.GetTextSections(text, ry, rx, spacing);
                    }

                    // Artifact sections are written as Pagination artifacts bounded by the tag,
                    // using the tag's Order attribute, or 0 when it is missing. Every other
                    // section opens the tag, writes its text and closes the tag.
                    foreach (TextSectionInfo txS in textSections)
                    {
                        if (txS.Artifact)
                        {
                            string sOrd = tag.Tag.GetXMLAttributeValue(enMetaTags.Order);
                            PDF.writer.BeginArtifact(tag.GetBounds(), "Pagination", "",
                                string.IsNullOrEmpty(sOrd) ? 0 : int.Parse(sOrd));
                            PDF.OW.writeTextToBuffer(mtx, scaling, txS.PosX, txS.PosY, CB as PdfTemplate, txS.Text, txS.Spacing);
                            PDF.writer.EndMarkedContentSequence();
                        }
                        else
                        {
                            // This is about one off misplementations of numbering (numbering recongnition inside forbiden "footer" areas on title slide).
                            bool clipped = IsTextClippedByProvidedBounds(rcl);

                            // A footer tag whose text would be clipped is still opened and closed,
                            // so the tag is emitted. Nothing is written, though, and the remaining
                            // sections are skipped.
                            if (tag.TagName.ToLower().Contains("Footer".ToLower()) & clipped)
                            {
                                // Beginig of the Footer TAG happens in this instancen, even if we don't need to show it.
                                tag.BeginTag(false);
                                PDF.EndTag();
                                return true;
                            }

                            tag.BeginTag(false);
                            PDF.OW.writeTextToBuffer(mtx, scaling, txS.PosX, txS.PosY, CB as PdfTemplate, txS.Text, txS.Spacing);
                            PDF.EndTag();
                        }
                    }
                }

                // When the method runs through to this point, the fill color saved before the text
                // was written is put back.
                if (cOrg != null)
                {
                    GSObject.SetColorFill(cOrg);
                }
            }
            catch (Exception ex)
            {
                // Logging has its own try, because building the message reads the payload and the
                // font again; if that fails, only the original exception is logged. throw then
                // rethrows it with its stack trace unchanged.
                try
                {
                    object text = emrText != null ? emrText["text"] : null;
                    object spacing = emrText != null ? emrText["spacing"] : null;
                    string message = string.Format("EMR_EXTTEXTOUTW.WritePDF failed. UseGlyphs={0}, text=[{1}]'{2}', spacing=[{3}]'{4}', font='{5}'",
                        emrText != null ? emrText.UseGlyphs.ToString() : "n/a",
                        text != null ? text.GetType().Name : "null", text,
                        spacing != null ? spacing.GetType().Name : "null", spacing,
                        lf != null && lf["Facename"] != null ? lf["Facename"].ToString() : "n/a");
                    Logger.Error(message, ex);
                }
                catch
                {
                    Logger.Error(ex);
                }
                throw;
            }
            finally
            {
                GSObject.RestoreState(-1);
            }
            return true;
        }
        #endregion
        /// <summary>
        /// Returns the difference between the ascent and descent descriptors of LastUsedFont at its
        /// size; descend holds the ascent and ascent holds the descent. Returns 10 when no font has
        /// been used yet.
        /// </summary>
        private float FontHeight
        {
            get
            {
                if (EMFXmlWriter.LastUsedFont != null)
                {
                    var descend = EMFXmlWriter.LastUsedFont.BaseFont.GetFontDescriptor(BaseFont.ASCENT, EMFXmlWriter.LastUsedFont.FontSize);
                    var ascent = EMFXmlWriter.LastUsedFont.BaseFont.GetFontDescriptor(BaseFont.DESCENT, EMFXmlWriter.LastUsedFont.FontSize);
                    return descend - ascent;
                }
                return 10;
            }
        }

        /// <summary>
        /// Determines can text fit in bounded area
        /// <para>If bounds are to small to provide text to expand to specified height that would be clipped.</para>
        /// </summary>
        /// <param name="bounds"></param>
        /// <returns></returns>
        private bool IsTextClippedByProvidedBounds(RectL bounds)
        {
            // Example: a font height of 12 against a bounds height of 10 reports clipped, while
            // equal heights do not.
            var fontHeight = FontHeight;
            var boundariesHeight = bounds.Height;

            if (fontHeight > boundariesHeight)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true as soon as one char is above 255 and not in CP1252Chars. The euro sign
        /// U+20AC keeps the result false, U+03A9 makes it true, and empty text gives false.
        /// </summary>
        private bool isUnicode(string text)
        {
            char[] chars = text.ToCharArray();
            for (int i = 0; i < text.Length; i++)
            {
                if (chars[i] > 255 && !CP1252Chars.ContainsKey((int)(chars[i])))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Walks the first length bytes one encoded character at a time, advancing by the count
        /// IsValid reports, and fails at the first invalid sequence. A length of zero gives true.
        /// </summary>
        public static bool IsUtf8(byte[] buffer, int length)
        {
            //http://www.codeproject.com/Articles/17201/Detect-Encoding-for-In-and-Out-StreamReader
            int position = 0;
            int bytes = 0;
            while (position < length)
            {
                if (!IsValid(buffer, position, length, ref bytes))
                {
                    return false;
                }
                else
                {
                    position += bytes;
                }
            }
            return true;
        }
        /// <summary>
        /// Checks the sequence at position against UTF-8 lead and continuation ranges and sets
        /// bytes to its length. A position past the end counts as valid with 0 bytes, and a
        /// truncated sequence fails. Lead bytes 0x80 to 0xC1 and above 0xF4 match no branch and are
        /// rejected. Example: C3 A9 gives 2 bytes, while E0 80 80 fails because after E0 the second
        /// byte must be A0 to BF.
        /// </summary>
        public static bool IsValid(byte[] buffer, int position, int length, ref int bytes)
        {
            //http://www.codeproject.com/Articles/17201/Detect-Encoding-for-In-and-Out-StreamReader
            if (length > buffer.Length)
            {
                throw new ArgumentException("Invalid length");
            }
            if (position > length - 1)
            {
                bytes = 0;
                return true;
            }
            byte ch = buffer[position]; //fetch the 1st byte
            if (ch <= 0x7F) //1-byte char: 00-7F
            {
                bytes = 1;
                return true;
            }
            if (ch >= 0xc2 && ch <= 0xdf)//2bytes char: c2–df 80–bf
            {
                if (position > length - 2)
                {
                    bytes = 0;
                    return false;
                }
                if (buffer[position + 1] < 0x80 || buffer[position + 1] > 0xbf)
                {
                    bytes = 0;
                    return false;
                }
                bytes = 2;
                return true;
            }
            if (ch == 0xe0)//3bytes char, excluding overlongs and surrogates: e0 a0–bf 80–bf
            {
                if (position > length - 3)
                {
                    bytes = 0;
                    return false;
                }
                if (buffer[position + 1] < 0xa0 || buffer[position + 1] > 0xbf || buffer[position + 2] < 0x80 || buffer[position + 2] > 0xbf)
                {
                    bytes = 0;
                    return false;
                }
                bytes = 3;
                return true;
            }
            if (ch >= 0xe1 && ch <= 0xef)//3bytes char: e1–ef 80–bf 80–bf
            {
                if (position > length - 3)
                {
                    bytes = 0;
                    return false;
                }
                if (buffer[position + 1] < 0x80 || buffer[position + 1] > 0xbf || buffer[position + 2] < 0x80 || buffer[position + 2] > 0xbf)
                {
                    bytes = 0;
                    return false;
                }
                bytes = 3;
                return true;
            }
            if (ch == 0xf0)//4bytes char, excluding overlongs: f0 90–bf 80–bf 80–bf
            {
                if (position > length - 4)
                {
                    bytes = 0;
                    return false;
                }
                if (buffer[position + 1] < 0x90 || buffer[position + 1] > 0xbf || buffer[position + 2] < 0x80 || buffer[position + 2] > 0xbf || buffer[position + 3] < 0x80 || buffer[position + 3] > 0xbf)
                {
                    bytes = 0;
                    return false;
                }
                bytes = 4;
                return true;
            }
            if (ch == 0xf4)//4bytes char, excluding overlongs: f4 80–8f 80–bf 80–bf
            {
                if (position > length - 4)
                {
                    bytes = 0;
                    return false;
                }
                if (buffer[position + 1] < 0x80 || buffer[position + 1] > 0x8f || buffer[position + 2] < 0x80 || buffer[position + 2] > 0xbf || buffer[position + 3] < 0x80 || buffer[position + 3] > 0xbf)
                {
                    bytes = 0;
                    return false;
                }
                bytes = 4;
                return true;
            }
            if (ch >= 0xf1 && ch <= 0xf3)//4byte char: f1–f3 80–bf 80–bf 80–bf
            {
                if (position > length - 4)
                {
                    bytes = 0;
                    return false;
                }
                if (buffer[position + 1] < 0x80 || buffer[position + 1] > 0xbf || buffer[position + 2] < 0x80 || buffer[position + 2] > 0xbf || buffer[position + 3] < 0x80 || buffer[position + 3] > 0xbf)
                {
                    bytes = 0;
                    return false;
                }
                bytes = 4;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Marks one-character text as an artifact when it equals the last single character printed
        /// and lies within half the text width and half the scaled font height of it. Each
        /// one-character call then stores itself as the last character, longer text clears that
        /// memory, and a lone space returns false without touching it. Example with scale 1: a last
        /// 'A' at (100, 200) with textWidth 8 and ury 10 gives a window of 96 to 104 by 195 to 205.
        /// </summary>
        private bool CheckForArtifact(string text, float ury, float posX, float posY, float textWidth)
        {
            float scale = GSObject.LogicalDpiX / PPI;
            bool artifact = false;

            if (text == " ") return artifact;

            if (text.Length == 1)
            {
                float height = Math.Abs(ury) * scale;

                if (text == GSObject.LastPrintedCharInfo.Text &&
                    posX > GSObject.LastPrintedCharInfo.X - textWidth / 2 &&
                    posX < GSObject.LastPrintedCharInfo.X + textWidth / 2 &&
                    posY > GSObject.LastPrintedCharInfo.Y - height / 2 &&
                    posY < GSObject.LastPrintedCharInfo.Y + height / 2)
                {
                    artifact = true;
                }
                GSObject.LastPrintedCharInfo.Text = text;
                GSObject.LastPrintedCharInfo.X = posX;
                GSObject.LastPrintedCharInfo.Y = posY;
            }
            else
            {
                GSObject.LastPrintedCharInfo.Text = null;
            }
            return artifact;
        }

    }
}
