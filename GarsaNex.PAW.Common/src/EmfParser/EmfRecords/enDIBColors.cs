namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    public enum enDIBColors
    {
        /// <summary>
        /// This decides whether the bitmap's color table is read as RGB quads or as 16-bit palette
        /// indices.
        /// </summary>
        DIB_RGB_COLORS = 0x00000000,    // color table in RGBs
        DIB_PAL_COLORS = 0x00000001     // color table in palette indices
    }
}
