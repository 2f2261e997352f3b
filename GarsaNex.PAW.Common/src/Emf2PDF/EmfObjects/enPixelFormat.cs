/*
 * Pixel format codes, compared as exact, non-contiguous whole numbers.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    public enum enPixelFormat
    {
        /// <summary>
        /// Undefined is 0, so default(enPixelFormat) and a zero-initialized field both read as
        /// Undefined.
        /// </summary>
        PixelFormatUndefined = 0,

        /// <summary>
        /// Values are scattered, so validate a raw number with Enum.IsDefined, not a range test.
        /// </summary>
        PixelFormat1bppIndexed = 196865,
        PixelFormat4bppIndexed = 197634,
        PixelFormat8bppIndexed = 198659,
        PixelFormat16bppGrayScale = 1052676,
        PixelFormat16bppRGB555 = 135173,
        PixelFormat16bppRGB565 = 135174,
        PixelFormat16bppARGB1555 = 397319,
        PixelFormat24bppRGB = 137224,
        PixelFormat32bppRGB = 139273,
        PixelFormat32bppARGB = 2498570,
        PixelFormat32bppPARGB = 925707,
        PixelFormat48bppRGB = 1060876,
        PixelFormat64bppARGB = 3424269,
        PixelFormat64bppPARGB = 1720334,
    }
}
