/*
 * Two clamp modes, rectangle or bitmap; RectClamp is the zero default.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    internal enum enObjectClamp
    {
        RectClamp    = 0x00,
        BitmapClamp  = 0x01
    }
}
