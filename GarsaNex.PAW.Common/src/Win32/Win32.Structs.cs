/*
 * Mirrors three GDI structures field for field, so they can be marshalled to and from native code.
 * C# lays struct fields out in declaration order, so that order and each field's width are what
 * make up the layout.
 */
using System.Runtime.InteropServices;

namespace Win32
{
    // Structures Win32.cs refers to, in their standard GDI layouts.
    public struct BITMAPINFOHEADER
    {
        /// <summary>
        /// With nine ints and two shorts, the header is 40 bytes, which is the value this field
        /// usually holds.
        /// </summary>
        public int biSize;
        public int biWidth;
        /// <summary>
        /// A positive height means rows are stored bottom-up; a negative one means top-down.
        /// </summary>
        public int biHeight;
        public short biPlanes;
        public short biBitCount;
        public int biCompression;
        public int biSizeImage;
        public int biXPelsPerMeter;
        public int biYPelsPerMeter;
        public int biClrUsed;
        public int biClrImportant;
    }
    public struct LOGFONT
    {
        /// <summary>
        /// A negative value asks for the character height; a positive one asks for the cell height.
        /// </summary>
        public int lfHeight;
        public int lfWidth;
        public int lfEscapement;
        public int lfOrientation;
        public int lfWeight;
        public byte lfItalic;
        public byte lfUnderline;
        public byte lfStrikeOut;
        public byte lfCharSet;
        public byte lfOutPrecision;
        public byte lfClipPrecision;
        public byte lfQuality;
        public byte lfPitchAndFamily;
        /// <summary>
        /// Marshalled as exactly 64 inline bytes, so the array must have that length.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] lfFaceName;
    }
    public struct NEWTEXTMETRIC
    {
        public int tmHeight;
        public int tmAscent;
        public int tmDescent;
        public int tmInternalLeading;
        public int tmExternalLeading;
        public int tmAveCharWidth;
        public int tmMaxCharWidth;
        public int tmWeight;
        public int tmOverhang;
        public int tmDigitizedAspectX;
        public int tmDigitizedAspectY;
        public char tmFirstChar;
        public char tmLastChar;
        public char tmDefaultChar;
        public char tmBreakChar;
        public byte tmItalic;
        public byte tmUnderlined;
        public byte tmStruckOut;
        public byte tmPitchAndFamily;
        public byte tmCharSet;
        public int ntmFlags;
        public int ntmSizeEM;
        public int ntmCellHeight;
        public int ntmAvgWidth;
    }
}
