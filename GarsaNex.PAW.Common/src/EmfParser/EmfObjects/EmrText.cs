/*
 * Reads a text-output record: a reference point, the character count, the string offset, the
 * options, a bounding rectangle and the spacing offset. After checking that the offsets fall
 * inside the record data, it jumps to the string and reads either glyph indices or UTF-16 text,
 * then jumps to the spacing array.
 */
using System;
using System.Text;
using iTextSharp.text;

namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    class EmrText : EmBaseObject
    {

        public EmrText(EMFXmlWriter parent, byte[] data, string name)
            : base(parent, name)
        {
            this["Reference"] = new PointL(this, "Reference");
       
            int charscount = GetInt32();
            this["Chars"] = charscount;

            int offString = GetInt32();
            this["offString"] = offString;

            int options = GetInt32();
            this["Options"] = options;

            this["Rectangle"] = new RectL(this, "Rectangle");

            int offDx = GetInt32();
            this["offDx"] = offDx;

            // The check is done in long arithmetic so that large counts cannot overflow. Text
            // needs charscount × 2 bytes and spacing needs charscount × 4 bytes. For example,
            // offString 76 with 10 characters needs 68 + 20 ≤ DataSize.
            if (charscount < 0 ||
                (charscount > 0 &&
                 (!IsWithinData(offString, (long)charscount * 2) || !IsWithinData(offDx, (long)charscount * 4))))
            {
                throw new System.IO.InvalidDataException("EMR text record offsets or character count exceed the record data.");
            }

            // The offsets are counted from 8 bytes before Position zero, so 8 is subtracted when
            // seeking.
            Position = offString - 8;
            UseGlyphs = (options & (uint)ExtTextOutOptions.ETO_GLYPH_INDEX) == (uint)ExtTextOutOptions.ETO_GLYPH_INDEX;
            if (UseGlyphs)
            {
                this["Glyphs"] = GetGlyphs(charscount);
            }
            else
            {
                string text = GetUnicodeString(charscount);
                
                UnicodeEncoding encoding = new UnicodeEncoding();
                // The text is stored as base64 of its UTF-16 little-endian bytes. GetBytes adds no
                // byte-order mark.
                this["text"] = Convert.ToBase64String(encoding.GetBytes(text));
            }

            Position = offDx - 8;

            this["spacing"] = GetInt32Array(charscount);
        }

        public bool UseGlyphs { get; set; }

        /// <summary>
        /// Converts an offset to a data position and checks that length bytes starting there lie
        /// within the record data.
        /// </summary>
        private bool IsWithinData(int offset, long length)
        {
            long start = (long)offset - 8;
            return start >= 0 && length >= 0 && start + length <= (long)DataSize;
        }

        private enum ExtTextOutOptions : int
        {
            ETO_OPAQUE = 0x0002,
            ETO_CLIPPED = 0x0004,
            ETO_GLYPH_INDEX = 0x0010,
            ETO_RTLREADING = 0x0080,
            ETO_NO_RECT = 0x0100,
            ETO_SMALL_CHARS = 0x0200,
            ETO_NUMERICSLOCAL = 0x0400,
            ETO_NUMERICSLATIN = 0x0800,
            ETO_IGNORELANGUAGE = 0x1000,
            ETO_PDY = 0x2000,
            ETO_REVERSE_INDEX_MAP = 0x10000
        }
    }
}
