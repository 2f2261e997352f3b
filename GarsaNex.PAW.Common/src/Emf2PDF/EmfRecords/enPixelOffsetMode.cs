/*
 * Pixel offset modes 0 to 4; Default is 0, the enum's default value.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    internal enum enPixelOffsetMode
    {
        PixelOffsetModeDefault = 0,
        PixelOffsetModeHighSpeed = 1,
        PixelOffsetModeHighQuality = 2,
        PixelOffsetModeNone = 3,
        PixelOffsetModeHalf = 4
    }
}
