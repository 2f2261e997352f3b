namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    public enum enLineStyle
    {
        /// <summary>
        /// Solid line
        /// </summary>
        LineStyleSolid = 0,
        /// <summary>
        /// Dashed line 
        /// </summary>
        LineStyleDash = 1,
        /// <summary>
        /// Dotted nline
        /// </summary>
        LineStyleDot = 2,
        /// <summary>
        /// Value 5 means the pen supplies its own dash array rather than using a preset pattern.
        /// </summary>
        LineStyleDashDot = 3,
        LineStyleDashDotDot = 4,
        LineStyleCustom = 5
    }
}
