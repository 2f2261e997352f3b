namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    /// <summary>
    /// Defines path point types in an EmfPlusPath. See the EMF+ specification: 2.1.1.24 
    /// </summary>
    public enum enPathPointType : int
    {
        /// <summary>
        /// Only the low bits of a point type byte hold one of these values. Bezier is 3, not 2, and
        /// there is no member for 2.
        /// </summary>
        PathPointTypeStart   = 0,
        PathPointTypeLine    = 1,
        PathPointTypeBezier  = 3
    }

    /// <summary>
    /// These flags share the point type byte with the type values above. Mask them off before
    /// comparing the type.
    /// </summary>
    public enum enPathPointTypeFlags : ulong
    {
        PathPointTypeDashMode = 0x01,
        PathPointTypePathMarker = 0x02,
        /// <summary>
        /// 0x08 marks the last point of a subpath. The following point starts a new figure.
        /// </summary>
        PathPointTypeCloseSubpath = 0x08
    }
}
