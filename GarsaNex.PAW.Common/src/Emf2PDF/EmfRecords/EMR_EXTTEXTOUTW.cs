using GarsaNex.PAW.Common;
using GarsaNex.PAW.Emf2PDF.EmfObjects;
using GarsaNex.PAW.EmfParser;
using System;
using System.Text;
using System.Collections;
using System.Drawing;


namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    /// <summary>
    /// Turns one EMR_EXTTEXTOUTW record into a PDF text object at the record's reference point,
    /// using the current font, text color and alignment.
    /// </summary>
    class EMR_EXTTEXTOUTW : EmRecord
    {
        // http://www.unicode.org/Public/MAPPINGS/VENDORS/MICSFT/WINDOWS/CP1252.TXT
        private static Hashtable CP1252Chars = new Hashtable();
        private static bool initialized = false;

        /// <summary>
        /// The flag is set before the table is filled, so later calls return at once and the table
        /// is built once per process.
        /// </summary>
        private static void initializeCodePage()
        {
            if (initialized)
            {
                return;
            }

            initialized = true;

            //;0x0152        0x008C   #LATIN CAPITAL LIGATURE OE
            CP1252Chars[0x0152] = true;
            //;0x0153        0x009C   #LATIN SMALL LIGATURE OE
            CP1252Chars[0x0153] = true;
            //;0x0160        0x008A   #LATIN CAPITAL LETTER S WITH CARON
            CP1252Chars[0x0160] = true;
            //;0x0161        0x009A   #LATIN SMALL LETTER S WITH CARON
            CP1252Chars[0x0161] = true;
            //;0x0178        0x009F   #LATIN CAPITAL LETTER Y WITH DIAERESIS
            CP1252Chars[0x0178] = true;
            //;0x017D        0x008E   #LATIN CAPITAL LETTER Z WITH CARON
            CP1252Chars[0x017D] = true;
            //;0x017E        0x009E   #LATIN SMALL LETTER Z WITH CARON
            CP1252Chars[0x017E] = true;
            //;0x0192        0x0083   #LATIN SMALL LETTER F WITH HOOK
            CP1252Chars[0x0192] = true;
            //;0x02C6        0x0088   #MODIFIER LETTER CIRCUMFLEX ACCENT
            CP1252Chars[0x02C6] = true;
            //;0x02DC        0x0098   #SMALL TILDE
            CP1252Chars[0x02DC] = true;
            //;0x2013        0x0096   #EN DASH
            CP1252Chars[0x2013] = true;
            //;0x2014        0x0097   #EM DASH
            CP1252Chars[0x2014] = true;
            //;0x2018        0x0091   #LEFT SINGLE QUOTATION MARK
            CP1252Chars[0x2018] = true;
            //;0x2019        0x0092   #RIGHT SINGLE QUOTATION MARK
            CP1252Chars[0x2019] = true;
            //;0x201A        0x0082   #SINGLE LOW-9 QUOTATION MARK
            CP1252Chars[0x201A] = true;
            //;0x201C        0x0093   #LEFT DOUBLE QUOTATION MARK
            CP1252Chars[0x201C] = true;
            //;0x201D        0x0094   #RIGHT DOUBLE QUOTATION MARK
            CP1252Chars[0x201D] = true;
            //;0x201E        0x0084   #DOUBLE LOW-9 QUOTATION MARK
            CP1252Chars[0x201E] = true;
            //;0x2020        0x0086   #DAGGER
            CP1252Chars[0x2020] = true;
            //;0x2021        0x0087   #DOUBLE DAGGER
            CP1252Chars[0x2021] = true;
            //;0x2026        0x0085   #HORIZONTAL ELLIPSIS
            CP1252Chars[0x2026] = true;
            //;0x2030        0x0089   #PER MILLE SIGN
            CP1252Chars[0x2030] = true;
            //;0x2039        0x008B   #SINGLE LEFT-POINTING ANGLE QUOTATION MARK
            CP1252Chars[0x2039] = true;
            //;0x203A        0x009B   #SINGLE RIGHT-POINTING ANGLE QUOTATION MARK
            CP1252Chars[0x203A] = true;
            //;0x20AC        0x0080   #EURO SIGN
            CP1252Chars[0x20AC] = true;
            //;0x2122        0x0099   #TRADE MARK SIGN
            CP1252Chars[0x2122] = true;
        }

        /// <summary>
        /// Fields are read in record order: Bounds, graphics mode, x and y scale, then the text
        /// block. Moving one read shifts every field after it.
        /// </summary>
        public EMR_EXTTEXTOUTW(EMFXmlWriter parent)
            : base(parent)
        {
            try
            {
                initializeCodePage();

                this["Bounds"] = new RectL(this, "Bounds");
                // WritePDF reads this value back as "iGraphicsModeID".
                AddEnumAttribute("iGraphicsMode", (enGraphicsMode)GetInt32());
                this["exScale"] = GetFloat();
                this["eyScale"] = GetFloat();
                this["mrtext"] = new EmrText(this, DataArray, "mrtext");
            }
            catch (Exception e)
            {
                // Logs and rethrows, so the caller still sees the failure.
                Logger.Error(e);
                throw e;
            }
        }

        protected override bool WritePDF()
        {
            try
            {
                // Paired with RestoreState(-1) in finally, so the state pushed here is popped on
                // every exit, including early returns and exceptions.
                GSObject.SaveState(-1, null);

                // Retrieve the EMF record attributes.
                RectL Bounds = this["Bounds"] as RectL;
                EmrText mrtext = this["mrtext"] as EmrText;

                LogFont font = (GSObject.CurrentFont as LogFont);
                enGraphicsMode GraphicsModeID = (enGraphicsMode)GetUINT32Attribute("iGraphicsModeID");
                if (font == null) //No use for null font (no text can be drawn without a font).
                    return true;

                //FloatAttributes
                float exScale = GetFloatAttribute("exScale");
                float eyScale = GetFloatAttribute("eyScale");
                // Scaling factor adjustment for narrow or wide text.
                float textScale = exScale / eyScale;


                UnicodeEncoding _target_encoding = new UnicodeEncoding();

                string text = "";
                if (mrtext.UseGlyphs)
                {
                    // a hack to get the char codepoints from the glyph indexes. needed for embedding TT fonts into the resulting PDF
                    (GSObject.CurrentFont as LogFont).SelectUnicode();

                    int[] glyphs = mrtext["Glyphs"] as int[];

                    // char.ConvertFromUtf32 throws for values above 0x10FFFF or in the surrogate
                    // range, so one bad glyph mapping fails the whole record.
                    foreach (int str in CB.ConvertGlyphsToChars(glyphs))
                        text += char.ConvertFromUtf32(str);
                }
                else
                {
                    font.Select();
                    // The text field is decoded as Base64 of UTF-16 little-endian bytes, which is
                    // what a default UnicodeEncoding reads.
                    text = _target_encoding.GetString(Convert.FromBase64String(mrtext["text"] as string));
                }

                // Empty text is never drawn. Whitespace-only text is skipped only when the app
                // type is PowerPoint; otherwise it is still drawn.
                if ((text.Length == 0 || (text.Trim().Length == 0 && Globals.AppType == Globals.enOfficeAppType.PowerPoint)))
                    return true;

                iTextSharp.text.Color saveFillColor = null;
                // PDF paints glyphs with the fill color, so the text color becomes the fill color
                // while this record draws.
                if (!GSObject.CurrentTextColor.Equals(GSObject.currentFillColor))
                {
                    saveFillColor = GSObject.currentFillColor;
                    GSObject.SetColorFill(GSObject.CurrentTextColor);

                }

                // Glyph text, and text with a character outside Latin-1 and the Windows-1252
                // extras, needs the Unicode selection. Otherwise the earlier Select() stays.
                if (mrtext.UseGlyphs)
                {
                    font.SelectUnicode();
                }
                else
                    if (isUnicode(text))
                    {
                        font.SelectUnicode();
                    }

                // Convert the list of text advance distances from device units to user units (x 72/DPI)
                string[] strings = (mrtext["spacing"] as string).Split(new char[] { ',' });
                float[] characterSpacing = new float[strings.Length];
                float textSpacing = 0.0f;
                // characterSpacing gets each entry in points, but textSpacing sums the raw values.
                // For "10,12,8" at LogicalDpiX 96, characterSpacing is 7.5, 9, 6 and textSpacing
                // is 30.
                for (int i = 0; i < strings.Length; i++)
                {
                    float charSpacing = float.Parse(strings[i]);
                    characterSpacing[i] = (charSpacing * 72 / (float)GSObject.LogicalDpiX);
                    textSpacing += charSpacing;
                }

                // Convert the reference point from device units to user units.
                PointL reference = mrtext["Reference"] as PointL;

                // The orientation is the angle of the tex from the x - axis, in decidegrees, counter - clockwise.
                if (GSObject.CurrentFontOrientation != 0.0f)
                {
                    // A nonzero orientation throws here, so only horizontal text reaches the code
                    // below.
                    throw new Exception("From EMF2PDF- >EMR_EXTTEXTOUTW - GSObject.CurrentFontOrientation != 0");
                }

                // This is always 0 after the check above, so add is the identity matrix and the
                // rotation about the Bounds center changes nothing.
                float angle = GSObject.CurrentFontOrientation * ((float)(Math.PI / 180));

                // Both values are scaled to font.FontSize. They move the reference point from the
                // baseline or top edge to where PDF places text.
                float descender = (float)font.BaseFont.GetFontDescriptor(iTextSharp.text.pdf.BaseFont.DESCENT, font.FontSize);
                float ascender = (float)font.BaseFont.GetFontDescriptor(iTextSharp.text.pdf.BaseFont.BBOXURY, font.FontSize);

                float wx = textSpacing;
                float x = reference.X;
                float y = reference.Y;
                float dx = 0;
                float dy = 0;

                // The advance sum wx sets the horizontal shift. With wx 30, center moves x by -15
                // and right by -30; left alignment keeps x.
                if (GSObject.TextAlign.HasFlag(enTextAlignmentMode.TA_CENTER))
                {
                    dx = -wx / 2;
                }
                else if (GSObject.TextAlign.HasFlag(enTextAlignmentMode.TA_RIGHT))
                {
                    dx = -wx;
                }

                // Center-baseline keeps y, baseline uses the descender, and anything else is
                // treated as top and uses the ascender. Since y -= dy, an ascender of 9 adds 9 to
                // y.
                if (GSObject.TextAlign.HasFlag(enTextAlignmentMode.TA_CENTER_BASELINE))
                {
                    dy = 0;
                }
                else if (GSObject.TextAlign.HasFlag(enTextAlignmentMode.TA_BASELINE))
                {
                    dy = -descender;
                }
                else
                {
                    dy = -ascender;
                }


                x += dx;
                y -= dy;

                // Alignment is applied before this call, in record units; Transform then maps the
                // point into page coordinates.
                GSObject.Transform(ref x, ref y);

                Matrix save = new Matrix();
                Matrix add = new Matrix((float)Math.Cos(angle), (float)Math.Sin(angle), (float)-Math.Sin(angle), (float)Math.Cos(angle), 0, 0);

                float left = Bounds.X1;
                float right = Bounds.X2;

                // Subtracting from PAGEHEIGHT flips y, because the PDF origin is at the bottom
                // left.
                float top = GSObject.PAGEHEIGHT - Bounds.Y1;
                float bottom = GSObject.PAGEHEIGHT - Bounds.Y2;

                add.Inverse().Transform(ref left, ref top);
                add.Inverse().Transform(ref right, ref bottom);
                float width = Math.Abs(right - left);
                float height = Math.Abs(bottom - top);
                // Translating to the box center, rotating and translating back rotates about the
                // Bounds center; the move to (x, y) follows.
                save *= new Matrix(1, 0, 0, 1, width / 2, height / 2);
                save *= add;
                save *= new Matrix(1, 0, 0, 1, -width / 2, -height / 2);

                save *= new Matrix(1, 0, 0, 1, x, y); //Text translation.

                if (GSObject.CurrentFont.GetBoolAttribute("SoftItalic"))
                    save *= new Matrix(1, 0, 0.25F, 1, 0, 0);  // Simulates italic style in PDF Readers.

                if (GSObject.CurrentFont.GetBoolAttribute("SoftBold"))
                {
                    // Render mode 2 fills and then strokes each glyph, so the 0.3-unit outline
                    // thickens the strokes.
                    CB.SetTextRenderingMode(2); // Simulates bold style in PDF Readers .
                    CB.SetLineWidth(0.3F);
                }
                else
                {
                    CB.SetTextRenderingMode(GSObject.textRenderingMode);
                }


                // The text matrix and ShowText must sit between BeginText and EndText. ShowText
                // uses the font selected above.
                CB.BeginText();
                CB.SetTextMatrix(save[0], save[1], save[2],
                                              save[3], save[4], save[5]);


                CB.ShowText(text);

                CB.EndText();
                return true;
            }
            catch (System.Exception e)
            {
                Logger.Error(e);
                throw e;
            }
            finally
            {
                GSObject.RestoreState(-1);
            }
        }

        /// <summary>
        /// Returns true when any character is above 0xFF and not in CP1252Chars. "café" and "€"
        /// give false, "Ω" gives true, and empty text gives false.
        /// </summary>
        private bool isUnicode(string text)
        {
            char[] chars = text.ToCharArray();
            for (int i = 0; i < text.Length; i++)
            {
                if (chars[i] > 0xff && !CP1252Chars.ContainsKey((int)chars[i]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Walks the buffer one sequence at a time, and a zero length returns true. Inside the loop
        /// position &lt; length holds, so IsValid never takes its past-the-end branch and bytes is
        /// at least 1 on success.
        /// </summary>
        public static bool IsUtf8(byte[] buffer, int length)
        {
            int position = 0;
            int bytes = 0;
            while (position < length)
            {
                if (!IsValid(buffer, position, length, ref bytes))
                {
                    return false;
                }
                position += bytes;
            }
            return true;
        }

        /// <summary>
        /// Determines if byte sequence is valid character or not. 
        /// </summary>
        /// <param name="buffer">The buffer that will be checked if it's an UTF-8 valid character</param>
        /// <param name="position">start index of byte sequence will be checked in Buffer</param>
        /// <param name="length">length (size) of Buffer array</param>
        /// <param name="bytes">if byte sequence is valid <c>IsValid</c> sets bytes as a valid UTF-8 chacter size</param>
        /// <returns></returns>
        public static bool IsValid(byte[] buffer, int position, int length, ref int bytes)
        {
            //length must not exceed the buffer length
            if (length > buffer.Length)
            {
                throw new ArgumentException("Invalid length");
            }
            //position can be grater,lower then buffer length.
            //if position index out of buffer length IsValid return true and bytes will be set to zero
            else if (position > length - 1)
            {
                // A position past the end counts as valid with bytes 0, so a caller looping on
                // bytes must stop on its own.
                bytes = 0;
                return true; //just to stop methode to process next instructions
            }

            // Valid lead bytes are 00-7F, C2-DF, E0-EF and F0-F4. A lone 80-BF, C0, C1 or F5-FF
            // falls through to false. For example, C3 A9 gives bytes 2 and E2 82 AC gives bytes 3.
            var ch = buffer[position];
            //ASCII

            if (ch <= 0x7F)
            {
                bytes = 1;
                return true;
            }
            //non overlong 2-byte
            if (ch >= 0xC2 && ch <= 0xDF)
            {
                //position of next byte will exceed the limits of lenght
                //eg buffer is having length 6 but we reach at last index so theres is no more bytes left to form sequence.
                if (position > length - 2)
                {
                    bytes = 0;
                    return false;
                }
                // if next code is not in 0x80 - 0xBF range its not UTF-8
                if (buffer[position + 1] < 0x80 || buffer[position + 1] > 0xBF)
                {
                    bytes = 0;
                    return false;
                }
                bytes = 2;
                return true;
            }
            //excluding overlongs
            if (ch == 0xE0)
            {
                //position of next byte will exceed the limits of lenght
                //eg buffer is having length 6 but we reach at last index so theres is no more bytes left to form sequence.
                if (position > length - 3)
                {
                    bytes = 0;
                    return false;
                }
                // standard sequence check
                if (!(buffer[position + 1] >= 0xA0 && buffer[position + 1] <= 0xBF) ||
                    !(buffer[position + 2] >= 0x80 && buffer[position + 2] <= 0xBF))
                {
                    bytes = 0;
                    return false;
                }
                // Requiring A0-BF after E0 rejects three-byte forms of code points below U+0800.
                bytes = 3;
                return true;
            }
            // straight 3-byte
            if (ch >= 0xE1 && ch <= 0xEF)
            {
                //position of next byte will exceed the limits of lenght
                //eg buffer is having length 6 but we reach at last index so theres is no more bytes left to form sequence.
                if (position > length - 3)
                {
                    bytes = 0;
                    return false;
                }
                // standard sequence
                if (buffer[position + 1] < 0x80 || buffer[position + 1] > 0xBF ||
                    buffer[position + 2] < 0x80 || buffer[position + 2] > 0xBF)
                {
                    bytes = 0;
                    return false;
                }
                bytes = 3;
                return true;
            }
            //excluding surrogates
            if (ch == 0xF0)
            {
                //position of next byte will exceed the limits of lenght
                //eg buffer is having length 6 but we reach at last index so theres is no more bytes left to form sequence.
                if (position > length - 4)
                {
                    bytes = 0;
                    return false;
                }
                // standard sequence
                if ((buffer[position + 1] < 0x90 || buffer[position + 1] > 0xBF) ||
                    (buffer[position + 2] < 0x80 || buffer[position + 2] > 0xBF) ||
                    (buffer[position + 3] < 0x80 || buffer[position + 3] > 0xBF))
                {
                    bytes = 0;
                    return false;
                }
                // Requiring 90-BF after F0 rejects four-byte forms of code points below U+10000.
                bytes = 4;
                return true;
            }
            //planes 1-3
            if (ch == 0xF4)
            {
                //position of next byte will exceed the limits of lenght
                //eg buffer is having length 6 but we reach at last index so theres is no more bytes left to form sequence.
                if (position > length - 4)
                {
                    bytes = 0;
                    return false;
                }
                // standard sequence
                if ((buffer[position + 1] < 0x80 || buffer[position + 1] > 0x8F) ||
                    (buffer[position + 2] < 0x80 || buffer[position + 2] > 0xBF) ||
                    (buffer[position + 3] < 0x80 || buffer[position + 3] > 0xBF))
                {
                    bytes = 0;
                    return false;
                }
                // Requiring 80-8F after F4 caps the decoded value at U+10FFFF.
                bytes = 4;
                return true;
            }
            // planes 4-15
            if (ch >= 0xF1 && ch <= 0xF3)
            {
                //position of next byte will exceed the limits of lenght
                //eg buffer is having length 6 but we reach at last index so theres is no more bytes left to form sequence.
                if (position > length - 4)
                {
                    bytes = 0;
                    return false;
                }
                // standard sequence
                if ((buffer[position + 1] < 0x80 || buffer[position + 1] > 0xBF) ||
                    (buffer[position + 2] < 0x80 || buffer[position + 2] > 0xBF) ||
                    (buffer[position + 3] < 0x80 || buffer[position + 3] > 0xBF))
                {
                    bytes = 0;
                    return false;
                }
                bytes = 4;
                return true;
            }
            //we didnt reach on valid byte sequence
            return false;
        }
    }
}
