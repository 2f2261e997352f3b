namespace GarsaNex.PAW.Common
{
    /// <summary>Keys of the converters' urlParameters dictionaries (none in use yet).</summary>
    public enum paramNames
    {
    }
}
