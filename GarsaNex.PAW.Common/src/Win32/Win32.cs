/*
 * Declares managed copies of Win32 graphics and bitmap structures for passing to and from native
 * calls. Each struct holds only fields, whose order, types and widths make up the native memory
 * image; none has methods or shared state. Fixed inline arrays use MarshalAs ByValArray with a
 * SizeConst, and nested structs such as RECT, POINT and FIXED are embedded by value, so their
 * sizes add to the outer struct's size.
 */
#region Using directives

using System;
using System.Runtime.InteropServices;

#endregion
namespace Win32
{
    /// <summary>
    /// Unless a StructLayout attribute says otherwise, C# gives these structs sequential layout.
    /// Field order is the native field order, and reordering or retyping a field changes what is
    /// marshalled.
    /// </summary>
    public struct ABC
    {
        public int abcA;
        public int abcB;
        public int abcC;
    }
    public struct ABCFLOAT
    {
        public float abcfA;
        public float abcfB;
        public float abcfC;
    }
    /// <summary>
    /// An int and four shorts take 12 bytes with no padding, which is the size a bcSize value for
    /// this header describes.
    /// </summary>
    public struct BITMAPCOREHEADER
    {
        public int bcSize;
        public short bcWidth;
        public short bcHeight;
        public short bcPlanes;
        public short bcBitCount;
    }
    /// <summary>
    /// The header fills offsets 0 to 11 and the single inline RGBTRIPLE starts at offset 12. Any
    /// further colour entries lie past the struct in native memory.
    /// </summary>
    public struct BITMAPCOREINFO
    {
        public BITMAPCOREHEADER bmciHeader;
        public RGBTRIPLE bmciColors;
    }
    /// <summary>
    /// Pack = 2 puts bfSize at offset 2 and the fields at 0, 2, 6, 8 and 10, for 14 bytes in all.
    /// Default packing would align bfSize to offset 4 and make the struct 16 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct BITMAPFILEHEADER
    {
        public short bfType;
        public int bfSize;
        public short bfReserved1;
        public short bfReserved2;
        public int bfOffBits;
    }
    public struct BITMAPINFO
    {
        public BITMAPINFOHEADER bmiHeader;
        /// <summary>
        /// SizeConst = 1 embeds exactly one RGBQUAD, 4 bytes, directly after the header.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public RGBQUAD[] bmiColors;
    }
    public struct CHARSETINFO
    {
        public int ciCharset;
        public int ciACP;
        public FONTSIGNATURE fs;
    }
    public struct CIEXYZ
    {
        public int ciexyzX;
        public int ciexyzY;
        public int ciexyzZ;
    }
    public struct CIEXYZTRIPLE
    {
        public CIEXYZ ciexyzRed;
        public CIEXYZ ciexyzGreen;
        public CIEXYZ ciexyBlue;
    }
    /// <summary>
    /// No CharSet is given, so the three string fields marshal as pointers to ANSI strings. cbSize
    /// is meant to hold the marshalled size of this struct.
    /// </summary>
    public struct DOCINFO
    {
        public int cbSize;
        public string lpszDocName;
        public string lpszOutput;
        public string lpszDatatype;
        public int fwType;
    }
    public struct ENHMETARECORD
    {
        public int iType;
        public int nSize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public int[] dParm;
    }
    public struct ENUMLOGFONT
    {
        public LOGFONT elfLogFont;
        /// <summary>
        /// These byte arrays are inline buffers of 64 and 32 bytes, not pointers, so callers
        /// convert the bytes to text themselves.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] elfFullName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] elfStyle;
    }
    public struct ENUMLOGFONTEX
    {
        public LOGFONT elfLogFont;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] elfFullName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] elfStyle;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] elfScript;
    }
    public struct EXTLOGPEN
    {
        public int elpPenStyle;
        public int elpWidth;
        public int elpBrushStyle;
        public int elpColor;
        public int elpHatch;
        public int elpNumEntries;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public int elpStyleEntry;
    }
    /// <summary>
    /// fract holds the fraction in 65536ths and Value the integer part; for example, 0.25 is Value
    /// 0 with fract 16384.
    /// </summary>
    public struct FIXED
    {
        public short fract;
        public short Value;
    }
    /// <summary>
    /// Four and two inline ints give this struct a size of 24 bytes.
    /// </summary>
    public struct FONTSIGNATURE
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public int[] fsUsb;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public int[] fsCsb;
    }
    public struct GLYPHMETRICS
    {
        public int gmBlackBoxX;
        public int gmBlackBoxY;
        public POINT gmptGlyphOrigin;
        public short gmCellIncX;
        public short gmCellIncY;
    }
    public struct HANDLETABLE
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public int objectHandle;
    }
    /// <summary>
    /// The two shorts sit at offsets 0 and 2 and the int at 4, so the struct is 8 bytes with no
    /// padding.
    /// </summary>
    public struct KERNINGPAIR
    {
        public short wFirst;
        public short wSecond;
        public int iKernAmount;
    }
    public struct LOCALESIGNATURE
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public int[] lsUsb;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public int[] lsCsbDefault;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public int[] lsCsbSupported;
    }
    public struct LOGBRUSH
    {
        public int lbStyle;
        /// <summary>
        /// lbColor uses the COLORREF layout 0x00BBGGRR, so pure red is 0x000000FF.
        /// </summary>
        public int lbColor;
        public int lbHatch;
    }
    public struct LOGPALETTE
    {
        public short palVersion;
        public short palNumEntries;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public PALETTEENTRY palPalEntry;
    }
    public struct LOGPEN
    {
        public int lopnStyle;
        public POINT lopnWidth;
        public int lopnColor;
    }
    public struct MAT2
    {
        public FIXED eM11;
        public FIXED eM12;
        public FIXED eM21;
        public FIXED eM22;
    }
    public struct METAFILEPICT
    {
        public int mm;
        public int xExt;
        public int yExt;
        /// <summary>
        /// hMF is pointer-sized, so the struct is 16 bytes in a 32-bit process and 24 bytes in a
        /// 64-bit one, with padding before hMF.
        /// </summary>
        public IntPtr hMF;
    }
    public struct METARECORD
    {
        public int rdSize;
        public short rdFunction;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public short rdParm;
    }
    public struct NEWTEXTMETRICEX
    {
        public NEWTEXTMETRIC ntmTm;
        public FONTSIGNATURE ntmFontSig;
    }
    public struct PALETTEENTRY
    {
        public byte peRed;
        public byte peGreen;
        public byte peBlue;
        public byte peFlags;
    }
    public struct PELARRAY
    {
        public int paXCount;
        public int paYCount;
        public int paXExt;
        public int paYExt;
        public short paRGBs;
    }
    public struct POINT
    {
        public int x;
        public int y;
    }
    public struct POINTFX
    {
        public FIXED x;
        public FIXED y;
    }
    public struct RASTERIZER_STATUS
    {
        public short nSize;
        public short wFlags;
        public short nLanguageID;
    }
    /// <summary>
    /// Width is Right minus Left and height is Bottom minus Top, for example 10, 20, 110, 70 gives
    /// 100 by 50.
    /// </summary>
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }
    /// <summary>
    /// Blue comes first in memory, the reverse of the name, matching the byte order of
    /// device-independent bitmap colour tables.
    /// </summary>
    public struct RGBQUAD
    {
        public byte rgbBlue;
        public byte rgbGreen;
        public byte rgbRed;
        public byte rgbReserved;
    }
    public struct RGBTRIPLE
    {
        public byte rgbtBlue;
        public byte rgbtGreen;
        public byte rgbtRed;
    }
    public struct RGNDATA
    {
        public RGNDATAHEADER rdh;
        public byte Buffer;
    }
    /// <summary>
    /// Four ints plus an embedded 16-byte RECT make 32 bytes, the size of this header.
    /// </summary>
    public struct RGNDATAHEADER
    {
        public int dwSize;
        public int iType;
        public int nCount;
        public int nRgnSize;
        public RECT rcBound;
    }
    public struct SIZE
    {
        public int cx;
        public int cy;
    }
    public struct TTPOLYCURVE
    {
        public short wType;
        public short cpfx;
        public POINTFX apfx;
    }
    public struct TTPOLYGONHEADER
    {
        public int cb;
        public int dwType;
        public POINTFX pfxStart;
    }
    /// <summary>
    /// A point maps as x' = x·eM11 + y·eM21 + eDx and y' = x·eM12 + y·eM22 + eDy. With eM11 = eM22
    /// = 1 and eDx = 10, (5,5) becomes (15,5).
    /// </summary>
    public struct XFORM
    {
        public float eM11;
        public float eM12;
        public float eM21;
        public float eM22;
        public float eDx;
        public float eDy;
    }
}
