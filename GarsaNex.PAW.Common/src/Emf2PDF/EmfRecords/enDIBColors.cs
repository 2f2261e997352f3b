/*
 * DIB color table kinds: RGB values as 0, palette indices as 1.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    public enum enDIBColors
    {
        DIB_RGB_COLORS = 0,
        DIB_PAL_COLORS = 1
    }
}
