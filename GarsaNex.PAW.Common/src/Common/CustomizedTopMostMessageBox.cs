using System;
using System.Drawing;
using System.Windows.Forms;

namespace GarsaNex.PAW.Common
{
    /// <summary>
    /// A top-most message box whose buttons carry the caller's texts: OK (and Cancel when a cancel
    /// text is given). Returns DialogResult.OK or DialogResult.Cancel.
    /// </summary>
    public static class CustomizedTopMostMessageBox
    {
        public static DialogResult Show(string message, string caption, string okText, Icon icon)
        {
            // With a null cancel text the Cancel button is still shown, labelled "Cancel".
            return Show(message, caption, okText, null, icon);
        }

        public static DialogResult Show(string message, string caption, string okText, string cancelText, Icon icon)
        {
            // ShowDialog does not dispose the form when it closes, so the using block does.
            using (Form box = new Form())
            {
                box.Text = caption;
                box.TopMost = true;
                box.FormBorderStyle = FormBorderStyle.FixedDialog;
                box.StartPosition = FormStartPosition.CenterScreen;
                box.MinimizeBox = box.MaximizeBox = box.ShowInTaskbar = false;
                box.AutoSize = true;
                box.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                box.Padding = new Padding(12);

                TableLayoutPanel layout = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill };
                // A null icon leaves the picture box empty.
                PictureBox picture = new PictureBox { Image = icon?.ToBitmap(), SizeMode = PictureBoxSizeMode.AutoSize, Margin = new Padding(0, 0, 12, 12) };
                // A maximum width of 400 with a zero maximum height wraps long messages at 400
                // pixels and lets the label grow downwards.
                Label text = new Label { Text = message, AutoSize = true, MaximumSize = new Size(400, 0), Margin = new Padding(0, 0, 0, 12) };
                FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill };

                Button cancel = new Button { Text = cancelText ?? "Cancel", DialogResult = DialogResult.Cancel, AutoSize = true };
                Button ok = new Button { Text = okText, DialogResult = DialogResult.OK, AutoSize = true };
                // Right-to-left flow puts the first button added at the right: Cancel on the far
                // right, with OK to its left.
                buttons.Controls.Add(cancel);
                buttons.Controls.Add(ok);

                layout.Controls.Add(picture, 0, 0);
                layout.Controls.Add(text, 1, 0);
                layout.Controls.Add(buttons, 0, 1);
                layout.SetColumnSpan(buttons, 2);
                box.Controls.Add(layout);
                // Enter presses OK and Escape presses Cancel.
                box.AcceptButton = ok;
                box.CancelButton = cancel;

                // Every result other than OK, including closing by the title bar or by Escape, is
                // reported as Cancel.
                return box.ShowDialog() == DialogResult.OK ? DialogResult.OK : DialogResult.Cancel;
            }
        }
    }
}
