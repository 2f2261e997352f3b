namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    /// <summary>
    /// Specifies the join line cap - join between two lines
    /// </summary>
    public enum enLineJoinType
    {
        /// <summary>
        /// Values are read from pen data only when the join flag is present.
        /// </summary>
        LineJoinTypeMiter       = 0x00,
        LineJoinTypeBevel       = 0x01,
        LineJoinTypeRound       = 0x02,
        LineJoinTypeMiterClipped= 0x03
    }
}
