namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    /// <summary>
    /// Cap values as read from pen records. Values 16 and above are anchor caps.
    /// </summary>
    public enum enLineCapType
    {
        /// <summary>
        /// End of line has no cap. Endpoints are squared off.
        /// </summary>
        LineCapTypeFlat = 0,
        /// <summary>
        /// End of line has a square cap. Bounding box of the cap extends past the end of the line by a distance equal to half the stroke width of the line.
        /// </summary>
        LineCapTypeSquare = 1,
        LineCapTypeRound = 2,
        LineCapTypeTriangle = 3,
        LineCapTypeNoAnchor = 16,
        LineCapTypeSquareAnchor = 17,
        LineCapTypeRoundAnchor = 18,
        LineCapTypeDiamondAnchor = 19,
        LineCapTypeArrowAnchor = 20,
        /// <summary>
        /// 240 is 0xF0, a mask over the anchor range. It is not a cap you can draw, so test it with
        /// a bitwise AND.
        /// </summary>
        LineCapTypeAnchorMask = 240,
        LineCapTypeCustom = 255
    }
}
