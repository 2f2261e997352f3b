namespace GarsaNex.PAW.Common.LicenseManager
{
    /// <summary>
    /// How the product is licensed: a product key with its activation key, or a seat taken from a
    /// licence server (Key + Server + Port in Settings.xml).
    /// </summary>
    public enum ActivationType
    {
        None,
        ProductKey,
        ConcurrentActivation
    }
}
