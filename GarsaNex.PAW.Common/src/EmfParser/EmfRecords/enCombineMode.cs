namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    /// <summary>
    /// Specifies how path data is to be combined.
    /// </summary>
    public enum enCombineMode
    {
        /// <summary>
        /// Replace (0) discards the existing clip. The other modes combine the new area with it.
        /// </summary>
        CombineModeReplace    = 0,
        CombineModeIntersect  = 1,
        CombineModeUnion      = 2,
        CombineModeXOR        = 3,
        CombineModeExclude    = 4,
        CombineModeComplement = 5
    }
}
