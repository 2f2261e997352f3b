namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    /// <summary>
    /// Specifies how text that does not fit into the alloted layout
    /// rectangle should be trimmed
    /// </summary>
    public enum enStringTrimming
    {
        /// <summary>
        /// Zero is the default: no trimming.
        /// </summary>
        StringTrimmingNone              = 0,

        StringTrimmingCharacter         = 1,

        StringTrimmingWord              = 2,

        /// <summary>
        /// The ellipsis modes (3 to 5) draw "..." where text is cut.
        /// </summary>
        StringTrimmingEllipsisCharacter = 3,

        StringTrimmingEllipsisWord      = 4,

        StringTrimmingEllipsisPath      = 5
    }
}
