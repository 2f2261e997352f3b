/*
 * Font quality codes with implicit values 0 to 5 in declaration order.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    internal enum enFontQuality
    {
        DEFAULT_QUALITY,
        DRAFT_QUALITY,
        PROOF_QUALITY,
        NONANTIALIASED_QUALITY,
        ANTIALIASED_QUALITY,
        CLEARTYPE_QUALITY
    }
}
