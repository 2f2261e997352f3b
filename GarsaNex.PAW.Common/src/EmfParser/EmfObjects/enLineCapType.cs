/*
 * Line cap codes: 0x00 to 0x03 are plain caps, 0x10 to 0x14 are anchor caps, and 0xff is custom.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    public enum enLineCapType
    {
        LineCapTypeFlat         = 0x00,
        LineCapTypeSquare       = 0x01,
        LineCapTypeRound        = 0x02,
        LineCapTypeTriangle     = 0x03,

        LineCapTypeNoAnchor     = 0x10,
        LineCapTypeSquareAnchor = 0x11,
        LineCapTypeRoundAnchor  = 0x12,
        LineCapTypeDiamondAnchor= 0x13,
        LineCapTypeArrowAnchor  = 0x14,

        /// <summary>
        /// For example, 0x12 &amp; 0xf0 = 0x10, which marks an anchor cap, while the plain caps
        /// give 0.
        /// </summary>
        LineCapTypeAnchorMask   = 0xf0,

        LineCapTypeCustom       = 0xff  //   Custom cap.
    }
}
