/*
 * Brush kinds 0 to 4; SolidColor is 0, the enum's default value.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    public enum enBrushType
    {
        BrushTypeSolidColor = 0x00000000,
        BrushTypeHatchFill = 0x00000001,
        BrushTypeTextureFill = 0x00000002,
        BrushTypePathGradient = 0x00000003,
        BrushTypeLinearGradient = 0x00000004,
    }
}
