namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    /// <summary>
    /// Specifies whether smoothing (antialiasing) is applied to lines and curves 
    /// and the edges of filled areas
    /// </summary>
    public enum enSmoothingMode
    {
        /// <summary>
        /// Set to a default, which means no smoothing
        /// </summary>
        SmoothingModeDefault        =  0,
        /// <summary>
        /// Set to a high speed, low quality mode
        /// </summary>
        SmoothingModeHighSpeed      =  1,
        /// <summary>
        /// Set to a high quality, low speed mode
        /// </summary>
        SmoothingModeHighQuality    =  2,
        /// <summary>
        /// Set to no antialiasing
        /// </summary>
        SmoothingModeNone           =  3,
        /// <summary>
        /// Set to antialias by using a sampling grid with a maximum of
        /// </summary>
        SmoothingModeAntiAlias8x4   =  4,
        /// <summary>
        /// Set to antialias by using a sampling grid with a maximum of        
        /// </summary>
        SmoothingModeAntiAlias8x8   =  5
    }
}
