namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    /// <summary>
    /// Specifies how text is vertically allocated around the drawing point 
    /// </summary>
    public enum enStringAlignment
    {
        /// <summary>
        /// The text is positioned so that its top edge is on the baseline
        /// </summary>
        StringAlignmentNear  = 0,

        /// <summary>
        /// The text is positioned so that its center aligns with the baseline
        /// </summary>
        StringAlignmentCenter= 1,

        /// <summary>
        /// The text is positioned such that its bottom edge is on the baseline
        /// </summary>
        StringAlignmentFar   = 2
    }
}
