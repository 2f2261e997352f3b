/*
 * Font family codes with implicit values 0 to 5.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    internal enum enFamilyFont
    {
        FF_DONTCARE,
        FF_ROMAN,
        FF_SWISS,
        FF_MODERN,
        FF_SCRIPT,
        FF_DECORATIVE
    }
}
