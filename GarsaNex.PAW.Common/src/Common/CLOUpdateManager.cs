/*
 * Checks a download server for a newer build of the product and starts an external updater to
 * install it. The constructor builds the path of the local settings file, decrypts the update URL
 * stored there and loads the same file as the installed-update history. ConnectServer then
 * downloads the server's update list, picks the 32- or 64-bit installer name and probes that
 * installer with a HEAD request. UpdatesAvailable compares the highest build numbers of the two
 * XML documents, and DownloadUpdate launches the updater with the bitness ConnectServer found. The
 * needed order is: construct, check isError, call ConnectServer, then use the query methods;
 * failures in the constructor and in ConnectServer set the caller's isError flag and show a
 * message only when _IsCheckNow is true.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Security;
using System.Security.AccessControl;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Xml;
using GarsaNex.PAW.Common.LicenseManager;

namespace GarsaNex.PAW.Common
{
    public class CLOUpdateManager
    {
        /// <summary>
        /// True for an interactive check, where errors are shown in message boxes; otherwise errors
        /// only set isError.
        /// </summary>
        private bool _IsCheckNow;
        /// <summary>
        /// Set by ConnectServer when the first process named winword or powerpnt runs under WOW64;
        /// it chooses between the File and File64 nodes, selects the Program Files folder and
        /// becomes the updater's argument.
        /// </summary>
        private bool is32process;
        protected string _ProductName = "PAW";
        protected string _ProductItemNumber = "01000";
        /// <summary>
        /// Base URL of the download server; it ends in a slash once the constructor has run to
        /// completion.
        /// </summary>
        protected string _UpdatesLocation = string.Empty;

        /// <summary>
        /// The local settings file, which also holds the installed update history; the constructor
        /// loads it.
        /// </summary>
        private XmlDocument xInstalledUpdates = new XmlDocument();
        /// <summary>
        /// The server's update list, which stays empty until ConnectServer loads it; before that
        /// its DocumentElement is null and the build and version readers throw.
        /// </summary>
        private XmlDocument xAvailableUpdates = new XmlDocument();
        string installedSettingFile = string.Empty;
        /// <summary>
        /// Installer file name taken from the server list, relative to _UpdatesLocation.
        /// </summary>
        string sDownloadEXEName = string.Empty;

        /// <summary>
        /// isError is reset to false here and must be checked after construction; if the URL fails
        /// to decrypt, the constructor returns before any history is loaded.
        /// </summary>
        public CLOUpdateManager(string sProductName, string sProductItemNumber, bool isCheckNow, ref bool isError)
        {
            _IsCheckNow = isCheckNow;
            isError = false;

            installedSettingFile = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            // The slash check avoids a doubled or missing separator before the fixed subfolder and
            // the Settings.xml name are appended.
            if (!installedSettingFile.EndsWith(@"\")) installedSettingFile = installedSettingFile + @"\";
            installedSettingFile = installedSettingFile + @"GarsaNex\PAW\";
            installedSettingFile = installedSettingFile + @"Settings.xml";

            _ProductName = sProductName;
            _ProductItemNumber = sProductItemNumber;

       
            // When the file is missing, SP stays null and strUpdateLocation stays empty, and that
            // empty value is still passed to DecryptString.
            XmlSettingDocument SP = null;
            if (!string.IsNullOrWhiteSpace(installedSettingFile) && System.IO.File.Exists(installedSettingFile))
                SP = new XmlSettingDocument("PAW", installedSettingFile);
            string strUpdateLocation = string.Empty;
            if (SP != null)
                SP.GetUpdateURL(out strUpdateLocation);
            try
            {
                // Any exception from DecryptString makes construction stop early with
                // _UpdatesLocation still empty, which ConnectServer later reports as an invalid
                // URL.
                _UpdatesLocation = Utilities.DecryptString(strUpdateLocation, "WebSite");
            }
            catch
            {
                if (_IsCheckNow)
                {
                    MessageBox.Show(ResourceManager.GetString("InternalErrorURL"), ResourceManager.GetString("ApplicationTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                isError = true;
                return;
            }

            // A blank or the retired default address is replaced by the URL in application
            // settings, then a trailing slash is ensured.
            if (string.IsNullOrWhiteSpace(_UpdatesLocation))
            {
                _UpdatesLocation = Properties.Settings.Default.UpdateURL;
            }

            if (string.Compare(_UpdatesLocation, "https://www.vendor.example/download/PAW/", true) == 0)
            {
                _UpdatesLocation = Properties.Settings.Default.UpdateURL;
            }

            if (_UpdatesLocation.EndsWith(@"/") == false)
                _UpdatesLocation = _UpdatesLocation + @"/";

            try
            {
                // Load throws when the file is missing or is not well-formed XML, and that case
                // goes to the catch below. The root element must carry the product name, and a
                // File64 node must exist for the setup to count as intact.
                xInstalledUpdates.Load(installedSettingFile);
                XmlNode selectedNodeUpdates = xInstalledUpdates.DocumentElement.SelectSingleNode("/" + sProductName + "/UpdateHistory/Update/File64");
                if (selectedNodeUpdates == null)
                {
                    if (_IsCheckNow)
                    {
                        MessageBox.Show(ResourceManager.GetString("CorruptedSetup"), ResourceManager.GetString("ApplicationTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    isError = true;
                }
            }
            catch
            {
                if (_IsCheckNow)
                {
                    MessageBox.Show(ResourceManager.GetString("CorruptedSetup"), ResourceManager.GetString("ApplicationTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                isError = true;
            }
        }

        /// <summary>
        /// Tells whether the given process runs as 32-bit code on 64-bit Windows. Versions below
        /// 5.1 report false; on other versions the result is true only when the native call
        /// succeeds and sets retVal, because &amp; evaluates both sides.
        /// </summary>
        private bool IsWin64Emulator(Process process)
        {
            if ((Environment.OSVersion.Version.Major > 5) || ((Environment.OSVersion.Version.Major == 5) && (Environment.OSVersion.Version.Minor >= 1)))
            {
                return NativeMethods.IsWow64Process(process.Handle, out bool retVal) & retVal;
            }
            return false;
        }

        /// <summary>
        /// Requires both documents to be loaded, so call it after a successful constructor and
        /// ConnectServer. Example: an installed maximum of 1200 and an available maximum of 1250
        /// give true, while equal builds give false.
        /// </summary>
        public bool UpdatesAvailable()
        {
            int nInstalledBuildNumber = GetInstalledBuildNumber();
            int nAvailableBuildNumber = GetAvailableBuildNumber();
            return (nAvailableBuildNumber > nInstalledBuildNumber);
        }

        /// <summary>
        /// Returns true only when the user clicks OK on the update offer. License settings are read
        /// for a fixed product name and item number, not for the fields. With a license server
        /// configured, the offer is always shown; without one, the local activation key decides the
        /// outcome.
        /// </summary>
        public bool DisplayUpdatesDialog()
        {
            LicenseManager.LicenseManager LM = new LicenseManager.LicenseManager("PAW", "01000");
            bool RetVal = false;

            string sLMServer = string.Empty;
            string sLMPort = string.Empty;
            string sProductKey = string.Empty;
            string sActivationKey = string.Empty;
            string sVersion = string.Empty;

            LM.SettingFile.GetServerAddress(out sLMServer);
            LM.SettingFile.GetPort(out sLMPort);
            LM.SettingFile.GetProductKey(out sProductKey);
            LM.SettingFile.GetActivationKey(out sActivationKey);

            if (string.IsNullOrWhiteSpace(sLMServer) && string.IsNullOrWhiteSpace(sLMPort))
            {
                // Globals.LicenseType is assigned before Globals.IsTrial is read.
                Globals.LicenseType = LicenseManager.LicenseManager.GetLicenseType(sActivationKey);
                if (Globals.IsTrial)
                {
                    int nDaysRemaining = LicenseManager.LicenseManager.GetTrialPeriod(sActivationKey);
                    // Zero or negative remaining days count as an expired trial, which shows an
                    // error and returns false.
                    if (nDaysRemaining > 0)
                    {
                        if (TopMostMessageBoxEx.Show(string.Format(ResourceManager.GetString("MSG_UPDATE"), GetAvailableVersion()), ResourceManager.GetString("ApplicationTitle"), MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
                        {
                            RetVal = true;
                        }
                    }
                    else
                    {
                        TopMostMessageBoxEx.Show(ResourceManager.GetString("LicenseExpired"), ResourceManager.GetString("ApplicationTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    // Any license type other than trial gets only an informational message, and
                    // the method returns false.
                    TopMostMessageBoxEx.Show(string.Format(ResourceManager.GetString("Maintenance_Support"), GetAvailableVersion()), ResourceManager.GetString("ApplicationTitle"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            else
            {
                if (TopMostMessageBoxEx.Show(string.Format(ResourceManager.GetString("MSG_UPDATE"), GetAvailableVersion()), ResourceManager.GetString("ApplicationTitle"), MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
                {
                    RetVal = true;
                }
            }
            return RetVal;
        }

        /// <summary>
        /// Loads the server's update list, picks the installer for the host's bitness, checks that
        /// the installer URL answers, and requires a positive build number in the list. Every
        /// failure sets isError and returns, and _IsCheckNow alone decides whether a message
        /// appears. isError is never cleared here, so a true value passed in stays true.
        /// </summary>
        public void ConnectServer(ref bool isError)
        {
            try
            {
                // This is empty when the constructor returned early after a decryption failure.
                if (_UpdatesLocation == null || _UpdatesLocation == "")
                {
                    if (_IsCheckNow)
                    {
                        TopMostMessageBoxEx.Show(ResourceManager.GetString("ERR_INVALID_URL"), ResourceManager.GetString("ApplicationTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    isError = true;
                    return;
                }

                if (_UpdatesLocation.EndsWith(@"\") == false && _UpdatesLocation.EndsWith(@"/") == false)
                    _UpdatesLocation = _UpdatesLocation + @"/";

                // These ServicePointManager settings apply to the whole process and affect every
                // later HTTP request; the callback accepts a server certificate only when there
                // are no SSL policy errors.
                ServicePointManager.SecurityProtocol = (SecurityProtocolType)12288 | SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback
                                                                          ((sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None);
                // The reader fetches the list file from the server URL. DtdProcessing and
                // XmlResolver are set before Load starts reading, so the DTD is ignored and no
                // external resources are resolved.
                XmlTextReader xtr = new XmlTextReader(_UpdatesLocation + @"CommonLookOfficeSettings.xml");
                if (xtr == null)
                {
                    if (_IsCheckNow)
                    {
                        TopMostMessageBoxEx.Show(ResourceManager.GetString("InvalidUpdateSettingFile"), ResourceManager.GetString("ApplicationTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    isError = true;
                    return;
                }
                xtr.DtdProcessing = DtdProcessing.Ignore;
                xtr.XmlResolver = null;
                xAvailableUpdates.Load(xtr);

                // Takes the first process named winword or powerpnt, ignoring case, and stops
                // there. On a 32-bit OS, or when neither process runs, is32process keeps its
                // current value, false by default, so the 64-bit installer is chosen.
                foreach (Process item in Process.GetProcesses())
                {
                    string sProcessname = item.ProcessName;
                    if (sProcessname.ToLower()== "winword" || sProcessname.ToLower() == "powerpnt")
                    {
                        if (Environment.Is64BitOperatingSystem)
                        {
                            is32process = IsWin64Emulator(item);
                        }
                        break;
                    }
                }

                if (is32process == false)
                {
                    XmlNode selectedNodeUpdates = xAvailableUpdates.DocumentElement.SelectSingleNode("/" + _ProductName + "/UpdateHistory/Update/File64");
                    // If the node is missing, a NullReferenceException is thrown here, and the
                    // outer catch reports it as FailConnectServer.
                    sDownloadEXEName = selectedNodeUpdates.InnerText;
                }
                else
                {
                    XmlNode selectedNodeUpdates = xAvailableUpdates.DocumentElement.SelectSingleNode("/" + _ProductName + "/UpdateHistory/Update/File");
                    sDownloadEXEName = selectedNodeUpdates.InnerText;
                }

                if (string.IsNullOrWhiteSpace(sDownloadEXEName))
                {
                    if (_IsCheckNow)
                    {
                        MessageBox.Show(ResourceManager.GetString("InvalidUpdateFile"), ResourceManager.GetString("ApplicationTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    isError = true;
                    return;
                }

                try
                {
                    // A HEAD request with a 5000 ms timeout checks that the installer can be
                    // reached without downloading it; a timeout or connection failure raises the
                    // WebException handled below.
                    HttpWebRequest request = HttpWebRequest.Create(_UpdatesLocation + sDownloadEXEName) as HttpWebRequest;
                    request.Timeout = 5000;
                    request.Method = "HEAD";
                    using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
                    {
                        int statusCode = (int)response.StatusCode;
                        // Status codes 500 to 510 are reported as an internal URL error and 404 as
                        // an invalid URL; any other code passes.
                        if (statusCode >= 500 && statusCode <= 510)
                        {
                            if (_IsCheckNow)
                            {
                                MessageBox.Show(ResourceManager.GetString("InternalErrorURL"), ResourceManager.GetString("ApplicationTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            isError = true;
                            return;
                        }
                        else if (statusCode == 404)
                        {
                            if (_IsCheckNow)
                            {
                                MessageBox.Show(ResourceManager.GetString("ERR_INVALID_URL"), ResourceManager.GetString("ApplicationTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            isError = true;
                            return;
                        }
                    }
                }
                catch (WebException)
                {
                    if (_IsCheckNow)
                    {
                        MessageBox.Show(ResourceManager.GetString("InternalErrorURL"), ResourceManager.GetString("ApplicationTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    isError = true;
                    return;
                }

                // GetAvailableBuildNumber gives 0 when the list has no non-blank BuildNumber, and
                // it throws on non-numeric text, which the outer catch handles.
                if (GetAvailableBuildNumber() <= 0)
                {
                    if (_IsCheckNow)
                    {
                        MessageBox.Show(ResourceManager.GetString("FailConnectServer"), ResourceManager.GetString("ApplicationTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    isError = true;
                    return;
                }
            }
            catch (Exception)
            {
                if (_IsCheckNow)
                {
                    MessageBox.Show(ResourceManager.GetString("FailConnectServer"), ResourceManager.GetString("ApplicationTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                isError = true;
                return;
            }
        }

        /// <summary>
        /// Downloads nothing itself: it finds an external updater under Program Files, starts it
        /// without waiting, and passes is32process as True or False. It always returns true, even
        /// when the updater is missing and only an error box is shown.
        /// </summary>
        public bool DownloadUpdate()
        {
            string strCommonProgramFilesX86 = string.Empty;
            if (!is32process)
            {
                strCommonProgramFilesX86 = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles);
            }
            else
            {
                strCommonProgramFilesX86 = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFilesX86);
            }

            if (!strCommonProgramFilesX86.EndsWith("\\"))
            {
                strCommonProgramFilesX86 = strCommonProgramFilesX86 + @"\";
            }

            string strCLO_UpdateUtilityPath = string.Empty;
            string folderPath = strCommonProgramFilesX86 + @"GarsaNex Technologies\CommonLook Office";

            // The updater is first sought in the first install folder; the alternative folder is
            // tried when that folder or its updater is absent. If neither yields a path,
            // strCLO_UpdateUtilityPath stays empty and File.Exists returns false.
            if (System.IO.Directory.Exists(folderPath))
            {
                strCLO_UpdateUtilityPath = folderPath + @"\CLOUpdater\CLOUpdate.exe";

                if (!System.IO.File.Exists(strCLO_UpdateUtilityPath))
                {
                    folderPath = strCommonProgramFilesX86 + @"GarsaNex Technologies\CommonLook Office GlobalAccess";
                    if (System.IO.Directory.Exists(folderPath))
                    {
                        strCLO_UpdateUtilityPath = folderPath + @"\CLOUpdater\CLOUpdate.exe";
                    }
                }
            }
            else
            {
                folderPath = strCommonProgramFilesX86 + @"GarsaNex Technologies\CommonLook Office GlobalAccess";
                if (System.IO.Directory.Exists(folderPath))
                {
                    strCLO_UpdateUtilityPath = folderPath + @"\CLOUpdater\CLOUpdate.exe";
                }
            }

            if (System.IO.File.Exists(strCLO_UpdateUtilityPath))
            {
                var p1 = new Process();
                p1.StartInfo.FileName = strCLO_UpdateUtilityPath;
                p1.StartInfo.Arguments = is32process.ToString();
                p1.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                p1.Start();
            }
            else
            {
                TopMostMessageBoxEx.Show(ResourceManager.GetString("CorruptedSetup"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
            return true;
        }

        /// <summary>
        /// Returns the largest BuildNumber across all Update entries of the installed history,
        /// skipping blanks, or 0 when there are none. Example: 1180, blank and 1204 give 1204.
        /// Convert.ToInt32 throws FormatException on non-numeric text.
        /// </summary>
        public int GetInstalledBuildNumber()
        {
            XmlNodeList selectedNodeBuildNodes = xInstalledUpdates.DocumentElement.SelectNodes("/" + _ProductName + "/UpdateHistory/Update/BuildNumber");
            int nBuildNumber = 0;
            foreach (XmlNode node in selectedNodeBuildNodes)
            {
                if (!string.IsNullOrWhiteSpace(node.InnerText))
                {
                    int nCurrBuildNumber = System.Convert.ToInt32(node.InnerText);
                    if (nCurrBuildNumber > nBuildNumber)
                    {
                        nBuildNumber = nCurrBuildNumber;
                    }
                }
            }
            return nBuildNumber;
        }

        /// <summary>
        /// Applies the same maximum rule to the server list, which ConnectServer must have loaded
        /// first.
        /// </summary>
        public int GetAvailableBuildNumber()
        {
            XmlNodeList selectedNodeBuildNodes = xAvailableUpdates.DocumentElement.SelectNodes("/" + _ProductName + "/UpdateHistory/Update/BuildNumber");
            int nBuildNumber = 0;
            foreach (XmlNode node in selectedNodeBuildNodes)
            {
                if (!string.IsNullOrWhiteSpace(node.InnerText))
                {
                    int nCurrBuildNumber = System.Convert.ToInt32(node.InnerText);
                    if (nCurrBuildNumber > nBuildNumber)
                    {
                        nBuildNumber = nCurrBuildNumber;
                    }
                }
            }
            return nBuildNumber;
        }

        /// <summary>
        /// Unlike the build readers, this keeps the last Version node in document order rather than
        /// the highest one, and it returns an empty string when there are none.
        /// </summary>
        public string GetAvailableVersion()
        {
            XmlNodeList selectedNodeBuildNodes = xAvailableUpdates.DocumentElement.SelectNodes("/" + _ProductName + "/UpdateHistory/Update/Version");
            string version = string.Empty;
            foreach (XmlNode node in selectedNodeBuildNodes)
            {
                version = node.InnerText;
            }
            return version;
        }

        public void SetPermissions(string vPath)
        {
            System.Security.AccessControl.FileSecurity fileSecurity = System.IO.File.GetAccessControl(vPath);
            FileSystemAccessRule accessRule = null;
            accessRule = new FileSystemAccessRule("Everyone", FileSystemRights.FullControl, AccessControlType.Allow);
            fileSecurity.AddAccessRule(accessRule);
            System.IO.File.SetAccessControl(vPath, fileSecurity);
        }
    }
}
