namespace GarsaNex.PAW.Converters.PowerPoint
{
    /// <summary>Host process names, lower case as the checkpoints compare them with ToLower().</summary>
    public static class ProgramName
    {
        public const string POWERPNT = "powerpnt";
        public const string powerpnt = POWERPNT;
        public const string winword = "winword";
        /// <summary>Script host that runs the add-in outside Office.</summary>
        public const string DOTNETSCRIPT = "dotnet-script";
    }
}
