/*
 * Single-bit path point flags, stored as ulong, so several can be combined with OR.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    public enum enPathPointTypeFlags : ulong
    {
        PathPointTypeDashMode = 1,
        PathPointTypePathMarker = 2,
        PathPointTypeCloseSubpath = 8
    }
}
