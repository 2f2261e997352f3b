/*
 * Font pitch values 0 to 2, as in DEFAULT_PITCH, FIXED_PITCH and VARIABLE_PITCH.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    /// <summary>
    /// Font pitch.
    /// </summary>
    internal enum enPitchFont
    {
        DEFAULT_PITCH  =   0,
        FIXED_PITCH    =   1,
        VARIABLE_PITCH =   2
    }
}
