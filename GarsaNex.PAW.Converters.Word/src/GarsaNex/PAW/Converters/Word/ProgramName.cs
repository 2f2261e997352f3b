namespace GarsaNex.PAW.Converters.Word
{
    /// <summary>Process names of the Word host, lower case as the checkpoints compare them.</summary>
    public static class ProgramName
    {
        public const string WORDPROCESS = "winword";
        /// <summary>32-bit Word keeps the same process name.</summary>
        public const string WORDPROCESSWIN32 = "winword";
    }
}
