/*
 * Dashed line cap types 0, 2 and 3; value 1 has no member.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    public enum enDashedLineCapType
    {
        DashedLineCapTypeFlat = 0x00,
        DashedLineCapTypeRound = 0x02,
        DashedLineCapTypeTriangle = 0x03
    }
}
