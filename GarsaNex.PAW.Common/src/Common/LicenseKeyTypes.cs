/*
 * Defines license type codes twice, as two-character strings and as integers. The two sets are
 * paired by suffix name and carry the same digits; for example, TRIAL_VERSION_WORDPROFESSIONAL is
 * "13" and TRIAL_KEY_WORDPROFESSIONAL is 13.
 */
namespace GarsaNex.PAW.Common
{
    // License key type codes.
    public class LicenseKeyTypes
    {
        /// <summary>
        /// The strings keep a leading zero, so "00" and "01" sit beside the integer codes 0 and 1.
        /// Comparing a string code with an integer code therefore needs a parse or format step.
        /// </summary>
        public const string PURCHASE_VERSION_PROFESSIONALPLUS = "00";
        public const string TRIAL_VERSION_PROFESSIONALPLUS = "10";
        public const string PURCHASE_VERSION_PROFESSIONAL = "20";
        public const string TRIAL_VERSION_PROFESSIONAL = "30";
        public const string PURCHASE_VERSION_STANDARDPLUS = "40";
        public const string TRIAL_VERSION_STANDARDPLUS = "50";
        public const string PURCHASE_VERSION_STANDARD = "60";
        public const string TRIAL_VERSION_STANDARD = "70";
        public const string PURCHASE_VERSION_OFFICEPROFESSIONAL = "01";
        public const string TRIAL_VERSION_OFFICEPROFESSIONAL = "11";
        public const string PURCHASE_VERSION_WORDPROFESSIONAL = "12";
        public const string TRIAL_VERSION_WORDPROFESSIONAL = "13";
        public const string PURCHASE_VERSION_OFFICESTANDARD = "14";
        public const string TRIAL_VERSION_OFFICESTANDARD = "15";
        public const string PURCHASE_VERSION_WORDSTANDARD = "16";
        public const string TRIAL_VERSION_WORDSTANDARD = "17";

        /// <summary>
        /// The integer codes are what Globals.LicenseType stores and what IsTrial and
        /// GetActivationType switch on. NOT_SPECIFIED (-1) is the starting value and has no string
        /// counterpart.
        /// </summary>
        public const int NOT_SPECIFIED = -1;
        public const int PURCHASE_KEY_PROFESSIONALPLUS = 0;
        public const int TRIAL_KEY_PROFESSIONALPLUS = 10;
        public const int PURCHASE_KEY_PROFESSIONAL = 20;
        public const int TRIAL_KEY_PROFESSIONAL = 30;
        public const int PURCHASE_KEY_STANDARDPLUS = 40;
        public const int TRIAL_KEY_STANDARDPLUS = 50;
        public const int PURCHASE_KEY_STANDARD = 60;
        public const int TRIAL_KEY_STANDARD = 70;
        public const int PURCHASE_KEY_OFFICEPROFESSIONAL = 1;
        public const int TRIAL_KEY_OFFICEPROFESSIONAL = 11;
        public const int PURCHASE_KEY_WORDPROFESSIONAL = 12;
        public const int TRIAL_KEY_WORDPROFESSIONAL = 13;
        public const int PURCHASE_KEY_OFFICESTANDARD = 14;
        public const int TRIAL_KEY_OFFICESTANDARD = 15;
        public const int PURCHASE_KEY_WORDSTANDARD = 16;
        public const int TRIAL_KEY_WORDSTANDARD = 17;
    }
}
