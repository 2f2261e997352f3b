namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    /// <summary>
    ///  Specifies what the UseMnemonic parameter of StringFormat
    ///  individual characters or hotkey prefixes.
    /// </summary>
    public enum enHotkeyPrefix
    {
        /// <summary>
        /// Stored as a plain number in string format data, so these values must match the file.
        /// </summary>
        HotkeyPrefixNone = 0,

        HotkeyPrefixShow = 1,

        HotkeyPrefixHide = 2
    }
}
