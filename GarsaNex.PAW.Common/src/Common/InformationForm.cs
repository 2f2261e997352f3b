using System;
using System.Windows.Forms;

namespace GarsaNex.PAW.Common
{
    // Represents the form with web browser.
    public partial class InformationForm : Form
    {
        #region Constructors

        // Initializes an instance of InformationForm class.
		public InformationForm(string caption, string url)
        {
            InitializeComponent();
            this.Text = caption;
            // url must be absolute; new Uri throws UriFormatException for relative text and
            // ArgumentNullException for null.
            webBrowser.Source = new Uri(url);
        }

        #endregion

        #region Event Handlers

        // Handles the Click event of the OkButton control.
        private void OkButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #endregion     
    }
}
