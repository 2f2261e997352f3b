/*
 * Builds a fixed-size, always-on-top window with a status line, a bar and a byte-count line. The
 * constructor flag picks its title and first status text, and the parameterless constructor
 * chooses the update-check wording. Each setter changes only its own control and does nothing once
 * the form is disposed.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GarsaNex.PAW.Common.UpdateManager
{
    /// <summary>
    /// Progress window of the update check (default) and of the updater's download
    /// (isCheckForUpdates false). The updater polls on its UI thread, so each progress update
    /// also pumps the message queue to let the download's events through.
    /// </summary>
    public class DownloadProgressIndicatorForm : Form
    {
        private ProgressBar progressBar;
        private Label lblDetails;
        private Label lblBytes;

        public DownloadProgressIndicatorForm() : this(true)
        {
        }

        public DownloadProgressIndicatorForm(bool isCheckForUpdates)
        {
            progressBar = new ProgressBar();
            progressBar.Location = new Point(12, 40);
            progressBar.Size = new Size(360, 20);
            lblDetails = new Label();
            lblDetails.Location = new Point(12, 12);
            lblDetails.Size = new Size(360, 20);
            lblDetails.Text = isCheckForUpdates ? "Connecting to the update server..." : "Downloading the update...";
            lblBytes = new Label();
            lblBytes.Location = new Point(12, 68);
            lblBytes.Size = new Size(360, 20);
            Controls.Add(lblDetails);
            Controls.Add(progressBar);
            Controls.Add(lblBytes);
            ClientSize = new Size(384, 96);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterScreen;
            // Without a control box the window has no close button, so the user cannot close it
            // from its title bar.
            ControlBox = false;
            TopMost = true;
            Text = isCheckForUpdates ? "Check for Updates" : "Download Update";
        }

        public void SetProgressValue(int value)
        {
            if (IsDisposed) return;
            // The value is clamped to the bar's default 0–100 range because ProgressBar throws for
            // values outside Minimum–Maximum; for example, 130 becomes 100 and -5 becomes 0.
            progressBar.Value = value < 0 ? 0 : (value > 100 ? 100 : value);
            Application.DoEvents();
        }

        public void SetDetails(string details)
        {
            // The IsDisposed check lets reports that arrive after the window is closed pass
            // without touching a disposed label.
            if (!IsDisposed) lblDetails.Text = details;
        }

        public void SetDownloadBytes(string downloaded)
        {
            if (!IsDisposed) lblBytes.Text = downloaded;
        }
    }
}
