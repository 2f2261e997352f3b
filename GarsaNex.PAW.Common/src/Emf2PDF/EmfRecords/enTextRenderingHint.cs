/*
 * Text rendering hints 0 to 5 with no gaps; SystemDefault is 0, so default(enTextRenderingHint) is
 * SystemDefault.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    public enum enTextRenderingHint
    {
        TextRenderingHintSystemDefault = 0,
        TextRenderingHintSingleBitPerPixelGridFit = 1,
        TextRenderingHintSingleBitPerPixel = 2,
        TextRenderingHintAntialiasGridFit = 3,
        TextRenderingHintAntialias = 4,
        TextRenderingHintClearTypeGridFit = 5
    }
}
