/*
 * Names two clamp kinds for internal use: rectangle as 0 and bitmap as 1.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    internal enum enObjectClamp
    {
        RectClamp = 0,
        BitmapClamp = 1
    }
}
