/*
 * Path point kinds: start is 0, line is 1 and Bezier is 3; value 2 has no name.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    public enum enPathPointType
    {
        PathPointTypeStart = 0,
        PathPointTypeLine = 1,
        PathPointTypeBezier = 3
    }
}
