/*
 * Pixel format codes that pack the layout into one value: bits 8 to 15 give the bits per pixel,
 * and the low byte gives an index. Example: 0x0026200A has 0x20 = 32 bits per pixel and index
 * 0x0A; 0x00030101 has 1 bit and index 1.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    /// <summary>
    /// See the EMF+ spec: 2.1.1.19
    /// </summary>
    public enum enPixelFormat
    {
        PixelFormatUndefined     = 0x00000000,

        PixelFormat1bppIndexed   = 0x00030101,
        PixelFormat4bppIndexed   = 0x00030402,
        PixelFormat8bppIndexed   = 0x00030803,
        
        PixelFormat16bppGrayScale= 0x00101004,
        PixelFormat16bppRGB555   = 0x00021005,
        PixelFormat16bppRGB565   = 0x00021006,
        PixelFormat16bppARGB1555 = 0x00061007,

        PixelFormat24bppRGB      = 0x00021808,
        PixelFormat32bppRGB      = 0x00022009,
        PixelFormat32bppARGB     = 0x0026200A,
        PixelFormat32bppPARGB    = 0x000E200B,

        PixelFormat48bppRGB      = 0x0010300C,
        PixelFormat64bppARGB     = 0x0034400D,
        PixelFormat64bppPARGB    = 0x001A400E
    }
}
