/*
 * Font pitch codes with implicit values 0, 1 and 2.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    internal enum enPitchFont
    {
        DEFAULT_PITCH,
        FIXED_PITCH,
        VARIABLE_PITCH
    }
}
