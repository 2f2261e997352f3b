namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    /// <summary>
    /// Specifies the quality as it relates to aliasing that might be used when 
    /// rendering text
    /// </summary>
    public enum enTextRenderingHint
    {
        /// <summary>
        /// Character will be drawn with their antialiasing bitmap
        /// </summary>
        TextRenderingHintSystemDefault                = 0,
        /// <summary>
        /// Displays character wwith anti-aliasing off
        /// </summary>
        TextRenderingHintSingleBitPerPixelGridFit     = 1,
        /// <summary>
        /// Displays character with anti-aliasing off, but not using grid fit
        /// </summary>
        TextRenderingHintSingleBitPerPixel            = 2,
        /// <summary>
        /// Displays a character using anti-aliasing with text grid fit
        /// </summary>
        TextRenderingHintAntialiasGridFit             = 3,
        /// <summary>
        /// Displays a character using anti-aliasing, but not grid fit
        /// </summary>
        TextRenderingHintAntialias                    = 4,
        /// <summary>
        /// Displays a character having a high quality and using sotware text
        /// rendering hint
        /// </summary>
        TextRenderingHintClearTypeGridFit             = 5
    }
}
