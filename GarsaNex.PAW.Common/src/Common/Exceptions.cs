using System;

namespace GarsaNex.PAW.Exceptions
{
    /// <summary>The document holds content the converter cannot tag or convert.</summary>
    public class PAWUnsupportedFeatureException : Exception
    {
        public PAWUnsupportedFeatureException(string message) : base(message) { }
    }

    /// <summary>A file the installation ships is missing or unreadable.</summary>
    public class PAWCorruptedInstallationException : Exception
    {
        public PAWCorruptedInstallationException(string message) : base(message) { }
    }
}
