/*
 * Checks for a product update, downloads it and hands it to an installation dialog. The
 * constructor deletes an old install folder under Program Files and resolves the update base URL,
 * either decrypted from the local Settings.xml or taken from a built-in default. It then loads the
 * installed and remote settings XML and picks the installer file name for a 32- or 64-bit process.
 * DownloadUpdate requires an administrator and downloads that file to a temp path while a polling
 * loop drives a progress form. The completion callback waits for winword and powerpnt to close,
 * then calls InstallUpdates; the loop and the callback share the fields flag and per.
 */
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Xml;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Diagnostics;
using System.Threading;//used for mimicking the progress
using System.ComponentModel;

using GarsaNex.PAW.Common;
using GarsaNex.PAW.Common.UpdateManager;
using Common = GarsaNex.PAW.Common;

namespace CLOUpdateManager
{
    public class UpdateManager
    {
        /// <summary>
        /// Defaults only; the constructor overwrites both with its arguments.
        /// </summary>
        protected string _ProductName = "PAW";
        protected string _ProductItemNumber = "01000";
        /// <summary>
        /// Base URL for the remote manifest and installer, normalized to end with a slash.
        /// </summary>
        protected string _UpdatesLocation = string.Empty;
        protected string _ProcessName = string.Empty;
        private XmlDocument xInstalledUpdates = new XmlDocument();
        private XmlDocument xAvailableUpdates = new XmlDocument();
        /// <summary>
        /// Full path of Settings.xml under common application data, built in the constructor.
        /// </summary>
        private string installedSettingFile = string.Empty;
        /// <summary>
        /// Installer file name read from the remote manifest, appended to the base URL when
        /// downloading.
        /// </summary>
        private string sDownloadEXEName = string.Empty;

        private bool bInitialized = false;
        private bool _Is32process;
        private string sDownloadedFile;

        /// <summary>
        /// True while a download runs; the completion callback clears it to end the polling loop in
        /// DownLoadFileInBackground.
        /// </summary>
        private bool flag = false;
        /// <summary>
        /// Last reported download percentage; the callback treats anything under 99 as a failed
        /// download.
        /// </summary>
        private int per;
        DownloadProgressIndicatorForm progressIndicatorForm = null;
        private InstallationProgressBar progressIndicatorForm1;
        public UpdateManager(string sProductName, string sProductItemNumber, string processName, bool is32Process)
        {
            _Is32process = is32Process;
            _ProcessName = processName;
            installedSettingFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            // Adds the separator only when missing, so the subfolder is not glued onto the folder
            // name.
            if (!installedSettingFile.EndsWith(@"\"))
                installedSettingFile += @"\";

            installedSettingFile += @"GarsaNex\PAW\";
            installedSettingFile += @"Settings.xml";

            _ProductName = sProductName;
            _ProductItemNumber = sProductItemNumber;

            string sProgramFiles = string.Empty;
            // A 64-bit process uses ProgramFiles and a 32-bit one uses ProgramFilesX86, so the
            // matching install folder is removed.
            if (!_Is32process)
                sProgramFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            else
                sProgramFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);

            if (!sProgramFiles.EndsWith(@"\")) sProgramFiles += @"\";
            sProgramFiles += @"GarsaNex Technologies\CommonLook Office GlobalAccess";

            // Grants Everyone full control on the folder first, then deletes every file and
            // finally the emptied directory tree.
            if (Directory.Exists(sProgramFiles))
            {
                SetPermissions(sProgramFiles);
                // Get all files below the specified directory.
                string[] fileList = System.IO.Directory.GetFiles(sProgramFiles, "*", System.IO.SearchOption.AllDirectories);
                foreach (string delFile in fileList) // Delete all files
                {
                    // File.Delete throws on read-only files, so attributes are reset to Normal
                    // first.
                    File.SetAttributes(delFile, System.IO.FileAttributes.Normal);
                    File.Delete(delFile);
                }
                // Only directories remain at this point, which DeleteDirectory needs because it
                // deletes non-recursively.
                DeleteDirectory(sProgramFiles); // Delete directory
            }

            XmlSettingDocument settingDoc = null;
            // The settings file is optional; without it encryptedURL stays empty and the default
            // URL is used.
            if (!string.IsNullOrWhiteSpace(installedSettingFile) && File.Exists(installedSettingFile))
                settingDoc = new XmlSettingDocument("PAW", installedSettingFile);

            string encryptedURL = string.Empty;
            if (settingDoc != null)
                settingDoc.GetUpdateURL(out encryptedURL);

            if (!string.IsNullOrWhiteSpace(encryptedURL))
            {
                try
                {
                    // On failure a message is shown, cloupdate processes are killed and
                    // _UpdatesLocation stays empty.
                    _UpdatesLocation = Utilities.DecryptString(encryptedURL, "WebSite");
                }
                catch
                {
                    MessageBox.Show(ResourceManager.GetString("InternalErrorURL"), ResourceManager.GetString("ApplicationTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    KillProcess();
                }
            }
            else 
            {
                _UpdatesLocation = Common.Properties.Settings.Default.UpdateURL;
            }
            // Case-insensitive match: a stored URL equal to this fixed address is replaced by the
            // default setting.
            if (string.Compare(_UpdatesLocation,"https://www.vendor.example/download/PAW/",true)==0)
            {
                _UpdatesLocation = Common.Properties.Settings.Default.UpdateURL;
            }
            if (!_UpdatesLocation.EndsWith(@"/"))
                _UpdatesLocation += @"/";

            try
            {
                // A missing or malformed local file throws here and is reported as an unreachable
                // server, like a failed remote load.
                xInstalledUpdates.Load(installedSettingFile);

                // The remote manifest is read from the base URL with DTDs ignored.
                XmlTextReader xRemote = new XmlTextReader(_UpdatesLocation + "CommonLookOfficeSettings.xml");
                xRemote.DtdProcessing = DtdProcessing.Ignore;
                xAvailableUpdates.Load(xRemote);

                // XPath picks the first Update entry; e.g. product "PAW" in a 64-bit process reads
                // /PAW/UpdateHistory/Update/File64. A missing node throws and lands in the catch.
                if (!_Is32process)
                    sDownloadEXEName = xAvailableUpdates.DocumentElement.SelectSingleNode(@"/" + _ProductName + "/UpdateHistory/Update/File64").InnerText;
                else
                    sDownloadEXEName = xAvailableUpdates.DocumentElement.SelectSingleNode(@"/" + _ProductName + "/UpdateHistory/Update/File").InnerText;
            }
            catch
            {
                MessageBox.Show(ResourceManager.GetString("UnableReachRemoteServer"), ResourceManager.GetString("ApplicationTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                KillProcess();
            }
        }

        /// <summary>
        /// Depth-first: children are removed before their parent, because Directory.Delete without
        /// the recursive flag fails on a non-empty directory.
        /// </summary>
        private void DeleteDirectory(string path)
        {
            if (Directory.Exists(path))
            {
                //Delete all child Directories
                foreach (string directory in Directory.GetDirectories(path))
                {
                    DeleteDirectory(directory);
                }
                //Delete a Directory
                Directory.Delete(path);
            }
        }

        public void SetPermissions(string vPath)
        {
            FileSecurity fileSecurity = File.GetAccessControl(vPath);
            // Appends an Allow rule for Everyone with FullControl and writes the ACL back.
            fileSecurity.AddAccessRule(new FileSystemAccessRule("Everyone", FileSystemRights.FullControl, AccessControlType.Allow));
            File.SetAccessControl(vPath, fileSecurity);
        }

        public string GetAvailableVersion()
        {
            // Returns the last Version node in document order, or an empty string when none exist;
            // e.g. entries 1.0 then 2.0 give "2.0".
            XmlNodeList nodelist = xAvailableUpdates.DocumentElement.SelectNodes("/" + _ProductName + "/UpdateHistory/Update/Version");
            string Version = string.Empty;
            foreach (XmlNode node in nodelist)
            {
                Version = node.InnerText;
            }
            return Version;
        }

        public bool IsAdministrator()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        public bool DownloadUpdate()
        {
            // A non-administrator gets a message and nothing is downloaded.
            if (!IsAdministrator())
            {
                MessageBox.Show(ResourceManager.GetString("ERR_ADMIN_REQUIRED"), ResourceManager.GetString("ApplicationTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (!_UpdatesLocation.EndsWith(@"/"))
                _UpdatesLocation += @"/";
            if (string.Compare(_UpdatesLocation, "https://www.vendor.example/download/PAW/", true) == 0)
            {
                _UpdatesLocation = Common.Properties.Settings.Default.UpdateURL;
            }

            // GetTempFileName creates an empty file; the download overwrites it and the installer
            // dialog later reads this path.
            sDownloadedFile = Path.GetTempFileName();

            return DownLoadFileInBackground(_UpdatesLocation + sDownloadEXEName);
        }

        /// <summary>
        /// Starts an asynchronous download, then polls on the calling thread every 100 ms to update
        /// the form until the callback clears flag. Returns false after 60 s without progress or on
        /// an exception, and true otherwise.
        /// </summary>
        private bool DownLoadFileInBackground(string sURL)
        {
            string downloaded=null;
            Stopwatch watch;
            bool retVal=true;
            try
            {
                per = 0;
                downloaded = string.Empty;

                progressIndicatorForm = new DownloadProgressIndicatorForm(false);
                progressIndicatorForm.Show();
                // Set before the download starts so that only the completion callback can end the
                // loop.
                flag = true;

                WebClient cln = new WebClient();
                Uri URL = new Uri(sURL);

                //defining the download complete
                cln.DownloadFileCompleted += new AsyncCompletedEventHandler(DownloadFileCallback);

                //starting the download on the background thread
                cln.DownloadFileAsync(URL, sDownloadedFile);

                watch = new Stopwatch();
                watch.Start();

                while (flag)
                {
                    // Records percent and size text; e.g. 5,242,880 of 10,485,760 bytes gives
                    // "5.00 MB's / 10.00 MB's". Restarting the watch makes the timeout measure
                    // time since the last progress event, not total time.
                    cln.DownloadProgressChanged += new DownloadProgressChangedEventHandler((s, e) =>
                    {
                        per = e.ProgressPercentage;
                        downloaded = string.Format("{0} MB's / {1} MB's", (e.BytesReceived / 1024d / 1024d).ToString("0.00"), (e.TotalBytesToReceive / 1024d / 1024d).ToString("0.00"));

                        watch.Reset();
                        watch.Start();
                    });

                    if (watch.ElapsedMilliseconds >= 60000)
                    {
                        watch.Stop();
                        progressIndicatorForm.Dispose();
                        MessageBox.Show(ResourceManager.GetString("ERR_SERVER_DOWN"), ResourceManager.GetString("ApplicationTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        cln.CancelAsync();
                        return false;
                    }
                    // The percentage passes through the ProgressListener singleton, and the form
                    // shows its Percentage.
                    ProgressListener.Instance.ReceiveProgressPercentage(per);
                    progressIndicatorForm.SetProgressValue(ProgressListener.Instance.Percentage);
                    progressIndicatorForm.SetDownloadBytes(downloaded);
                    //sleep thread for a minor time for progress to respond back
                    Thread.Sleep(100);
                }

                // Reached only after the callback cleared flag, so the bar is forced to 100%.
                if (retVal && !flag)
                {
                    watch.Stop();
                    ProgressListener.Instance.ReceiveProgressPercentage(100);
                    progressIndicatorForm.SetProgressValue(ProgressListener.Instance.Percentage);
                }
            }
            catch (Exception ex)
            {
                progressIndicatorForm.Close();
                MessageBox.Show(ResourceManager.GetString("ERR_SERVER_DOWN"), ResourceManager.GetString("ApplicationTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                KillProcess();
                flag = false;
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Runs when the download ends, whether it completed, failed or was cancelled.
        /// </summary>
        private void DownloadFileCallback(object sender, AsyncCompletedEventArgs e)
        {
            flag = false;

            progressIndicatorForm.Close();
            try
            {
                // Under 99 covers errors and cancellation; processes named cloupdate are killed.
                if (per < 99)
                {
                    MessageBox.Show(ResourceManager.GetString("FailedDownloading"), ResourceManager.GetString("ApplicationTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    KillProcess();
                }

                bool messageShown = false;
                bool Retry = false;
                // Rescans processes until no winword or powerpnt is running. The warning is shown
                // once and followed by an immediate rescan, and later rescans wait 3 s each.
                do
                {
                    Retry = false;//Default is false
                    foreach (Process process in Process.GetProcesses())
                    {
                        string processName = process.ProcessName;
                        if (processName.ToLower() == "winword" || processName.ToLower() == "powerpnt")
                        {
                            //Took this extra check to show MessageBox only once, other wise it will keep on showing MessageBox till Word/PowerPoint closed 
                            Retry = true;

                            if (!messageShown)
                            {
                                MessageBox.Show(ResourceManager.GetString("MSG_CLOSE_OFFICE"), ResourceManager.GetString("ApplicationTitle"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                messageShown = true;
                                break;
                            }
                            Thread.Sleep(3000);
                            break;
                        }
                    }
                } while (Retry);

                // Runs only after Office has closed, so the installer does not meet running Word
                // or PowerPoint.
                this.InstallUpdates();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                MessageBox.Show(ResourceManager.GetString("ERR_INSTALLIN_UPGRADE"), ResourceManager.GetString("ApplicationTitle"));
                KillProcess();
            }
        }

        /// <summary>
        /// Ends every process whose name is cloupdate, case-insensitively, including this one if it
        /// has that name.
        /// </summary>
        private static void KillProcess()
        {
            foreach (Process proc in Process.GetProcesses())
            {
                if (proc.ProcessName.ToLower() == "cloupdate")
                {
                    proc.Kill();
                }
            }
        }

        private void InstallUpdates()
        {
            var decision = true;

            // The dialog receives both settings documents, the product name, the bitness and the
            // downloaded file path.
            progressIndicatorForm1 = new InstallationProgressBar(xInstalledUpdates, xAvailableUpdates, _ProductName, _Is32process, sDownloadedFile);

            progressIndicatorForm1.ShowDialog();

            // On OK a top-most success message with the available version is shown, and
            // ProgressListener is reset once it is acknowledged. If the dialog did not return OK,
            // the loop exits after one pass without a message.
            do
            {
                if ((progressIndicatorForm1.DialogResult == DialogResult.OK)
                    && TopMostMessageBoxEx.Show(string.Format(ResourceManager.GetString("SuccessfullyUpdated"), GetAvailableVersion()), ResourceManager.GetString("ApplicationTitle"), MessageBoxButtons.OK, MessageBoxIcon.Information) == System.Windows.Forms.DialogResult.OK
                )
                {
                    decision = false;
                    ProgressListener.Reset();
                }
            } while (decision != false && progressIndicatorForm1.DialogResult == DialogResult.OK);
        }
    }
}
