/*
 * Brush style codes with implicit values 0 to 9 in declaration order; reordering members renumbers
 * them.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    internal enum enBrushStyle
    {
        BS_SOLID,
        BS_NULL,
        BS_HATCHED,
        BS_PATTERN,
        BS_INDEXED,
        BS_DIBPATTERN,
        BS_DIBPATTERNPT,
        BS_PATTERN8X8,
        BS_DIBPATTERN8X8,
        BS_MONOPATTERN
    }
}
