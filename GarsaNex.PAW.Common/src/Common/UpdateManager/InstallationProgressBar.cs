/*
 * The constructor only stores its inputs and builds a marquee window. The work runs in Install
 * once the form is first shown, on the UI thread. Install ends by setting DialogResult and closing
 * the form itself.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace GarsaNex.PAW.Common.UpdateManager
{
    /// <summary>
    /// Installs a downloaded update: gives the file the installer's name from the remote list
    /// (File, or File64 for a 64-bit Office), runs it and waits, then appends the new Update
    /// entry to the installed UpdateHistory in Settings.xml. DialogResult is OK on success;
    /// a failure shows ERR_INSTALLIN_UPGRADE and gives Cancel.
    /// </summary>
    public class InstallationProgressBar : Form
    {
        private readonly XmlDocument _installed;
        private readonly XmlDocument _available;
        private readonly string _productName;
        private readonly bool _is32;
        private readonly string _downloadedFile;
        private ProgressBar progressBar;

        public InstallationProgressBar(XmlDocument installed, XmlDocument available, string productName, bool is32, string downloadedFile)
        {
            _installed = installed;
            _available = available;
            _productName = productName;
            _is32 = is32;
            _downloadedFile = downloadedFile;

            Label label = new Label();
            label.Location = new Point(12, 12);
            label.Size = new Size(360, 20);
            label.Text = "Installing the update...";
            progressBar = new ProgressBar();
            progressBar.Location = new Point(12, 40);
            progressBar.Size = new Size(360, 20);
            progressBar.Style = ProgressBarStyle.Marquee;
            Controls.Add(label);
            Controls.Add(progressBar);
            ClientSize = new Size(384, 72);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterScreen;
            ControlBox = false;
            TopMost = true;
            Text = "Install Update";
            // Install runs on Shown rather than in the constructor so that the window is already
            // on screen before the blocking work begins.
            Shown += (s, e) => Install();
        }

        private void Install()
        {
            // The result starts as Cancel, so an exception or a non-zero exit code both end as a
            // failure.
            DialogResult result = DialogResult.Cancel;
            try
            {
                string updatePath = "/" + _productName + "/UpdateHistory/Update";
                XmlNode update = null;
                // The comparison is strict, so on equal BuildNumbers the first node is kept;
                // builds 12, 15, 15 pick the first 15. With no Update nodes, update stays null and
                // the next step throws, which is caught as a failure.
                foreach (XmlNode node in _available.SelectNodes(updatePath))
                {
                    if (update == null || Convert.ToInt32(node.SelectSingleNode("BuildNumber").InnerText) >
                        Convert.ToInt32(update.SelectSingleNode("BuildNumber").InnerText))
                    {
                        update = node;
                    }
                }

                string installer = Path.Combine(Path.GetDirectoryName(_downloadedFile),
                    Path.GetFileName(update.SelectSingleNode(_is32 ? "File" : "File64").InnerText));
                // The old file must be deleted first because File.Move throws when the destination
                // already exists.
                if (File.Exists(installer)) File.Delete(installer);
                File.Move(_downloadedFile, installer);

                ProcessStartInfo startInfo = new ProcessStartInfo(installer);
                startInfo.UseShellExecute = true;
                // The "runas" verb with shell execute asks Windows to start the installer
                // elevated. If the user declines the prompt, Process.Start throws and the install
                // fails.
                startInfo.Verb = "runas";
                using (Process process = Process.Start(startInfo))
                {
                    // The form waits in 100 ms steps and pumps messages between them, which keeps
                    // the marquee moving while the installer runs.
                    while (!process.WaitForExit(100))
                    {
                        Application.DoEvents();
                    }
                    if (process.ExitCode == 0)
                    {
                        // The node belongs to the available document, so it is deep-imported
                        // before being appended under the installed history.
                        _installed.SelectSingleNode("/" + _productName + "/UpdateHistory")
                            .AppendChild(_installed.ImportNode(update, true));
                        _installed.Save(new XmlSettingDocument(_productName, null).FileName);
                        result = DialogResult.OK;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
            }

            if (result != DialogResult.OK)
            {
                MessageBox.Show(ResourceManager.GetString("ERR_INSTALLIN_UPGRADE"), ResourceManager.GetString("ApplicationTitle"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            DialogResult = result;
            Close();
        }
    }
}
