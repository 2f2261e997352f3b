/*
 * Pen line dash styles numbered 0 to 5, with Solid as the zero default.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    public enum enLineStyle
    {
        LineStyleSolid      = 0x0,

        LineStyleDash       = 0x1,

        LineStyleDot        = 0x2,

        LineStyleDashDot    = 0x3,

        LineStyleDashDotDot = 0x4,

        LineStyleCustom     = 0x5
    }
}
