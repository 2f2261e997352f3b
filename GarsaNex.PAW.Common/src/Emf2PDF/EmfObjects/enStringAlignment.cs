namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    public enum enStringAlignment
    {
        /// <summary>
        /// Left aligned for horizontal, Top aligned for vertical.
        /// </summary>
        StringAlignmentNear = 0,
        /// <summary>
        /// The same values apply to both horizontal and vertical alignment.
        /// </summary>
        StringAlignmentCenter = 1,
        StringAlignmentFar = 2
    }
}
