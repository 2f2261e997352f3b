/*
 * Names the image interpolation modes 0 to 7, from default and low quality through bilinear,
 * bicubic and nearest-neighbor to their high-quality variants.
 */
namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    internal enum enInterpolationMode
    {
        InterpolationModeDefault          =  0x0,
        InterpolationModeLowQuality       =  0x01,
        InterpolationModeHighQuality      =  0x02,
        InterpolationModeBilinear         =  0x03,
        InterpolationModeBicubic          =  0x04,
        InterpolationModeNearestNeighbor  =  0x05,
        InterpolationModeHighQualityBilinear = 0x06,
        InterpolationModeHighQualityBicubic = 0x07
    }
}
