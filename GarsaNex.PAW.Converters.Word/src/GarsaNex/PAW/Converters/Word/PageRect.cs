/*
 * Describes a rectangle on a numbered page by its corner and size, plus a Word Range.
 */
using Microsoft.Office.Interop.Word;

namespace GarsaNex.PAW.Converters.Word
{
    public class PageRect
    {
        public int PageNo { get; set; }
        public float Left { get; set; }
        public float Top { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }

        /// <summary>
        /// Derived on every read from the current position and size.
        /// </summary>
        public float Right => Left + Width;
        public float Bottom => Top + Height;

        public Range Range { get; set; }
    }
}
