// TEMPORARY: placeholders for the common helper's types; the lead deletes this file at merge.
namespace GarsaNex.PAW.Common
{
    public static partial class Utilities
    {
        public static XmlSettingDocument SettingFile = new XmlSettingDocument("PAW", null);
    }

    public class PropertiesForm : System.Windows.Forms.Form
    {
        public enum enYesNo { Yes = 0, No = 1 }
    }

    public abstract class VerifierBase : System.Windows.Forms.Form
    {
        public static int LicenseType;
    }

    public static class Globals
    {
        public static int LicenseType = -1;

        public static bool IsTrial
        {
            get { return LicenseType == LicenseKeyTypes.TRIAL_KEY_PROFESSIONALPLUS ||
                 LicenseType == LicenseKeyTypes.TRIAL_KEY_PROFESSIONAL ||
                 LicenseType == LicenseKeyTypes.TRIAL_KEY_STANDARDPLUS ||
                 LicenseType == LicenseKeyTypes.TRIAL_KEY_STANDARD ||
                 LicenseType == LicenseKeyTypes.TRIAL_KEY_OFFICEPROFESSIONAL ||
                 LicenseType == LicenseKeyTypes.TRIAL_KEY_OFFICESTANDARD ||
                 LicenseType == LicenseKeyTypes.TRIAL_KEY_WORDPROFESSIONAL ||
                 LicenseType == LicenseKeyTypes.TRIAL_KEY_WORDSTANDARD; }
        }

        public static string GetActivationType
        {
            get { return Properties.Resources.NOT_SPECIFIED; }
        }
    }
}
