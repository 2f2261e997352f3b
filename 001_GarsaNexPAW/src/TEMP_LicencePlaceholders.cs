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
        // Added for the add-in (branch addin): no licence here, the gate refuses.
        public static int _LicenseType = -1;
        public bool CheckNewLicense() { return false; }
        public void SetTimerIsActive() { }
        public void StopTimerIsActive() { }
        public void Disconnect() { }
    }
}

namespace GarsaNex.PAW.Common
{
    // TEMPORARY (branch addin): placeholder for the licence helper's CLOUpdateManager; no update server answers.
    public class CLOUpdateManager
    {
        public CLOUpdateManager(string sProductName, string sProductItemNumber, bool isCheckNow, ref bool isError) { }
        public void ConnectServer(ref bool isError) { throw new System.Net.WebException("no update server"); }
        public bool UpdatesAvailable() { return false; }
        public bool DisplayUpdatesDialog() { return false; }
        public bool DownloadUpdate() { return false; }
    }
}

namespace GarsaNex.PAW.Common.UpdateManager
{
    // TEMPORARY (branch addin): placeholder for the licence helper's DownloadProgressIndicatorForm.
    public class DownloadProgressIndicatorForm : System.Windows.Forms.Form
    {
        public void SetProgressValue(int value) { }
        public void SetDetails(string details) { }
    }
}
