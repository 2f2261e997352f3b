using System.Windows.Forms;

namespace GarsaNex.PAW.Common
{
    /// <summary>Modal editor of a form button's JavaScript action.</summary>
    public class JScriptEntry : Form
    {
        private readonly TextBox txtScript = new TextBox { Multiline = true, AcceptsReturn = true, AcceptsTab = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, Name = "txtScript" };

        public JScriptEntry(string script)
        {
            Text = "JavaScript";
            ClientSize = new System.Drawing.Size(420, 260);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 32 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            // Right-to-left flow puts the first control at the right edge: Cancel on the far
            // right, with OK to its left.
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            // A null script opens as an empty box.
            txtScript.Text = script ?? "";
            Controls.Add(txtScript);
            Controls.Add(buttons);
            // With no accept button, Enter in the script box adds a line break instead of closing
            // the dialog with OK.
            AcceptButton = null;
            CancelButton = cancel;
        }

        /// <summary>The script as edited.</summary>
        public string JScript
        {
            get { return txtScript.Text; }
        }
    }
}
