namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    /// <summary>
    /// Simple enumerated values that specify the use of a background when  
    /// text is displayed
    /// </summary>
    public enum enBackgroundMode
    {
        /// <summary>
        /// Background remains untouched
        /// </summary>
        TRANSPARENT = 1,

        /// <summary>
        /// Background is filled with the current background
        /// </summary>
        OPAQUE = 2
    }
}
