namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    /// <summary>
    /// Kept internal, so it is used only inside this parser.
    /// </summary>
    internal enum enICMMode
    {
        // ICM processing will not be explicity controled for the graphics.
        // Color end-points are returned unchanged.
        // This is the default mode.
        ICMOff = 0x00000000,

        // Enables ICM color translation for the graphics.
        ICMOn = 0x00000001
    }
}
