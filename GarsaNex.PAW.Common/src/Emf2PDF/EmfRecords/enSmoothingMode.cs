/*
 * Smoothing modes 0 to 5 with no gaps; Default is 0, the enum's default value.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    public enum enSmoothingMode
    {
        SmoothingModeDefault = 0,
        SmoothingModeHighSpeed = 1,
        SmoothingModeHighQuality = 2,
        SmoothingModeNone = 3,
        SmoothingModeAntiAlias8x4 = 4,
        SmoothingModeAntiAlias8x8 = 5
    }
}
