namespace GarsaNex.PAW.Common
{
    /// <summary>Licence states the About box sets in Globals.LicenseType (same codes as LicenseKeyTypes).</summary>
    public enum LicenseTypes
    {
        InvalidLicense = LicenseKeyTypes.NOT_SPECIFIED,
        EducationalLicense = LicenseKeyTypes.TRIAL_KEY_PROFESSIONALPLUS
    }
}
