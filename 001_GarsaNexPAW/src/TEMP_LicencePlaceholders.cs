// TEMPORARY: placeholder for the licence helper's LicenseManager (branch licence-updates), only so
// PropertiesForm and AboutForm compile on this branch; the lead deletes this file at merge.
namespace GarsaNex.PAW.Common.LicenseManager
{
    public class LicenseManager
    {
        public LicenseManager(string productName, string productItemNo)
        {
            SettingFile = new XmlSettingDocument(productName, null);
        }

        public XmlSettingDocument SettingFile { get; }
        public static int GetLicenseType(string activationKey) { return LicenseKeyTypes.NOT_SPECIFIED; }
        public static int GetTrialPeriod(string activationKey) { return 0; }
    }
}
