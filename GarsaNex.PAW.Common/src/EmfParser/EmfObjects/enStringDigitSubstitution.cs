namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    /// <summary>
    /// Specifies how to substitute characters in a string that do not have
    /// the glyphs to be displayed
    /// </summary>
    public enum enStringDigitSubstitution
    {
        /// <summary>
        /// The digit substitution method is set by the user’s language settings. 
        /// </summary>
        StringDigitSubstitutionUser = 0,

        /// <summary>
        /// No digit substitution. Characters preserve their code points
        /// </summary>
        StringDigitSubstitutionNone = 1,

        /// <summary>
        /// Substitute according to the National Substitution algorithm
        /// </summary>
        StringDigitSubstitutionNational = 2,

        /// <summary>
        /// Substitute to [Arabic codepoints and native codepoints] 
        /// </summary>
        StringDigitSubstitutionTraditional = 3
    }
}
