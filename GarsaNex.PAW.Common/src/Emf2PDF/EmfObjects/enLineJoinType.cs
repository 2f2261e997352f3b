/*
 * Names the four ways two stroked segments are joined, with values 0 to 3.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    public enum enLineJoinType
    {
        LineJoinTypeMiter = 0,
        LineJoinTypeBevel = 1,
        LineJoinTypeRound = 2,
        LineJoinTypeMiterClipped = 3
    }
}
