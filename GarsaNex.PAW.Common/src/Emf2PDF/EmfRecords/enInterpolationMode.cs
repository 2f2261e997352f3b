/*
 * Interpolation modes 0 to 7 with no gaps, so a range test validates a raw value; Default is 0,
 * the enum's default.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    internal enum enInterpolationMode
    {
        InterpolationModeDefault = 0,
        InterpolationModeLowQuality = 1,
        InterpolationModeHighQuality = 2,
        InterpolationModeBilinear = 3,
        InterpolationModeBicubic = 4,
        InterpolationModeNearestNeighbor = 5,
        InterpolationModeHighQualityBilinear = 6,
        InterpolationModeHighQualityBicubic = 7
    }
}
