/*
 * Digit substitution modes 0 to 3; User is 0, the enum's default value.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    public enum enStringDigitSubstitution
    {
        StringDigitSubstitutionUser = 0,
        StringDigitSubstitutionNone = 1,
        StringDigitSubstitutionNational = 2,
        StringDigitSubstitutionTraditional = 3
    }
}
