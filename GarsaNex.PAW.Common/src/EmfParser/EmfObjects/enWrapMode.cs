namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    /// <summary>
    /// Defines a set of wrap modes that you can set before you use a texture 
    /// fill, which determine how a texture should tile
    /// </summary>
    public enum enWrapMode
    {
        /// <summary>
        /// Zero is the default.
        /// </summary>
        WrapModeTile        = 0,

        WrapModeTileFlipX   = 1,

        WrapModeTileFlipY   = 2,

        WrapModeTileFlipXY  = 3,

        /// <summary>
        /// Clamp is the only mode that does not tile.
        /// </summary>
        WrapModeClamp       = 4
    }
}
