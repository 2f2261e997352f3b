/*
 * Texture wrap modes: values 0 to 3 tile, and 4 clamps.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    public enum enWrapMode
    {
        WrapModeTile = 0,
        WrapModeTileFlipX = 1,
        WrapModeTileFlipY = 2,
        WrapModeTileFlipXY = 3,
        WrapModeClamp = 4
    }
}
