using System.Drawing;
using System.Windows.Forms;

namespace GarsaNex.PAW.Common.LicenseManager
{
    /// <summary>
    /// The modal "waiting for a licence" box shown while the ping timer keeps trying to take a
    /// seat; a successful connection closes it, Cancel gives up.
    /// </summary>
    public static class ControlMessage
    {
        /// <summary>
        /// This is set only while the dialog is open, so CloseMessageBox does nothing when no box
        /// is shown.
        /// </summary>
        private static Form _messageForm;

        public static void ShowMessageBox()
        {
            using (Form form = new Form())
            {
                Label label = new Label();
                label.Text = "All licences are in use. Waiting until one is available...";
                label.Location = new Point(12, 15);
                label.Size = new Size(360, 40);
                Button cancel = new Button();
                cancel.Text = "&Cancel";
                cancel.DialogResult = DialogResult.Cancel;
                cancel.Location = new Point(292, 60);
                form.Text = "Licence";
                form.ClientSize = new Size(384, 95);
                form.FormBorderStyle = FormBorderStyle.FixedToolWindow;
                form.StartPosition = FormStartPosition.CenterScreen;
                // With no control box, the box closes only through Cancel, Escape (via
                // CancelButton) or CloseMessageBox.
                form.ControlBox = false;
                form.TopMost = true;
                form.CancelButton = cancel;
                form.Controls.Add(label);
                form.Controls.Add(cancel);
                _messageForm = form;
                // This blocks until the form closes, and then the using block disposes it.
                form.ShowDialog();
                _messageForm = null;
            }
        }

        public static void CloseMessageBox()
        {
            if (_messageForm != null)
            {
                // Setting DialogResult on a modal form already ends ShowDialog.
                _messageForm.DialogResult = DialogResult.OK;
                _messageForm.Close();
            }
        }
    }
}
