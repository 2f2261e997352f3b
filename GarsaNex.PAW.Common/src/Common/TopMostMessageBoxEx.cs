/*
 * Shows message boxes above other windows by giving each one a new hidden, top-most owner form.
 * Every overload creates that owner and passes it to the matching MessageBox.Show overload. It
 * disposes the owner once the modal box closes and returns the box's DialogResult unchanged.
 */
using System.Windows.Forms;

namespace GarsaNex.PAW.Common
{
    public static class TopMostMessageBoxEx
    {
        /// <summary>
        /// A hidden 1x1 owner form placed past the virtual screen's edge and made top-most, so a
        /// message box owned by it comes up above other windows.
        /// </summary>
        private static Form GetParentForm()
        {
            var parent = new Form
            {
                Size = new System.Drawing.Size(1, 1),
                StartPosition = FormStartPosition.Manual,
            };

            var monitorAreaRect = SystemInformation.VirtualScreen;
            // Right and Bottom plus 10 lie outside every monitor; for example, a virtual screen
            // ending at 1920,1080 puts the form at 1930,1090, so the owner never shows.
            parent.Location = new System.Drawing.Point(monitorAreaRect.Right + 10, monitorAreaRect.Bottom + 10);

            parent.Show();
            parent.Focus();
            parent.BringToFront();
            // The form is shown, focused and brought to the front before it is made top-most.
            parent.TopMost = true;
            
            return parent;
        }

        public static DialogResult Show(string message)
        {
            var parentDialog = GetParentForm();

            var result = MessageBox.Show(parentDialog, message);

            // Disposing closes the hidden owner; each call makes its own owner and none is reused.
            parentDialog.Dispose();

            return result;
        }

        public static DialogResult Show(string message, string title)
        {
            var parentDialog = GetParentForm();

            var result = MessageBox.Show(parentDialog, message, title);

            parentDialog.Dispose();

            return result;
        }

        public static DialogResult Show(string message, string title, MessageBoxButtons buttons)
        {
            var parentDialog = GetParentForm();

            var result = MessageBox.Show(parentDialog, message, title, buttons);

            parentDialog.Dispose();

            return result;
        }

        public static DialogResult Show(string message, string title, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            var parentDialog = GetParentForm();

            var result = MessageBox.Show(parentDialog, message, title, buttons, icon);

            parentDialog.Dispose();

            return result;
        }

        public static DialogResult Show(string message, string title, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defButton)
        {
            var parentDialog = GetParentForm();

            var result = MessageBox.Show(parentDialog, message, title, buttons, icon, defButton);

            parentDialog.Dispose();

            return result;
        }
    }
}
