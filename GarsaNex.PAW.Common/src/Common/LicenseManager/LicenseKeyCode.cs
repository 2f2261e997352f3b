namespace GarsaNex.PAW.Common.LicenseManager
{
    /// <summary>
    /// Licence type read from characters 5-6 of the activation key. Each value equals the
    /// LicenseKeyTypes integer code stored in Globals.LicenseType.
    /// </summary>
    public enum LicenseKeyCode
    {
        Trial = 0,
        Educational = 10,
        AcademicRetail = 11,
        AcademicRetail2017 = 13,
        Macroless2016 = 14,
        AcademicRetail2018 = 15,
        Metered = 16,
        AcademicRetail2019 = 17,
        Desktop = 20,
        Internal = 30,
        Enterprise = 40,
        NFBTrial = 50,
        Species = 60,
        BetaTrial = 70
    }
}
