using System.Drawing;
using System.Windows.Forms;

namespace GarsaNex.PAW.Common.LicenseManager
{
    /// <summary>
    /// One-line input dialog (prompt, text box, OK/Cancel) behind SetLicenseKeyForm,
    /// ServerAddressForm and PortForm.
    /// </summary>
    public class InputForm : Form
    {
        private TextBox TBValue;
        private Button BTNOk;
        private Button BTNCancel;
        private Label LBLMessage;

        /// <summary>
        /// value is the current setting, shown for editing, and null shows an empty box.
        /// </summary>
        public InputForm(string title, string prompt, string value)
        {
            LBLMessage = new Label();
            LBLMessage.Text = prompt;
            LBLMessage.Location = new Point(12, 12);
            LBLMessage.Size = new Size(380, 20);
            TBValue = new TextBox();
            TBValue.Text = value ?? string.Empty;
            TBValue.Location = new Point(15, 36);
            TBValue.Size = new Size(377, 22);
            BTNOk = new Button();
            BTNOk.Text = "&OK";
            BTNOk.DialogResult = DialogResult.OK;
            BTNOk.Location = new Point(192, 72);
            BTNOk.Size = new Size(96, 28);
            BTNCancel = new Button();
            BTNCancel.Text = "&Cancel";
            BTNCancel.DialogResult = DialogResult.Cancel;
            BTNCancel.Location = new Point(296, 72);
            BTNCancel.Size = new Size(96, 28);
            // The controls are added in this order, so their default tab order runs prompt, text
            // box, OK, Cancel.
            Controls.Add(LBLMessage);
            Controls.Add(TBValue);
            Controls.Add(BTNOk);
            Controls.Add(BTNCancel);
            // Enter presses OK and Escape presses Cancel, and each button's DialogResult ends
            // ShowDialog with that result.
            AcceptButton = BTNOk;
            CancelButton = BTNCancel;
            ClientSize = new Size(408, 114);
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            TopMost = true;
            Text = title;
        }

        /// <summary>
        /// This is protected so each subclass exposes it through its own getter name.
        /// </summary>
        protected string Value
        {
            // The text is trimmed on every read, so whitespace-only input comes back as "", and
            // callers must check for empty themselves.
            get { return TBValue.Text.Trim(); }
        }
    }

    public class SetLicenseKeyForm : InputForm
    {
        public SetLicenseKeyForm(string productKey)
            : base("Product Key", "Enter your product key:", productKey)
        {
        }

        /// <summary>
        /// This returns "" when the box was left blank or held only spaces.
        /// </summary>
        public string GetKey()
        {
            return Value;
        }
    }

    public class ServerAddressForm : InputForm
    {
        public ServerAddressForm(string serverAddress)
            : base("Licence Server", "Enter the address of the licence server:", serverAddress)
        {
        }

        public string GetServerAddress()
        {
            return Value;
        }
    }

    public class PortForm : InputForm
    {
        public PortForm(string port)
            : base("Licence Server Port", "Enter the port of the licence server:", port)
        {
        }

        /// <summary>
        /// The port comes back as text, unparsed, and no check is made that it is numeric.
        /// </summary>
        public string GetPort()
        {
            return Value;
        }
    }
}
