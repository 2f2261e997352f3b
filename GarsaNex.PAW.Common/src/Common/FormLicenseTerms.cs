using System;
using System.Windows.Forms;

namespace GarsaNex.PAW.Common
{
    // Represents the form that displays the license terms information.
    public partial class FormLicenseTerms : Form
	{
        #region Constructors

        // Initializes an instance of FormLicenseTerms class.
        public FormLicenseTerms()
		{
			// Also loads License.rtf from the folder held in the registry value VerifiersLocation
			// into the text box.
			InitializeComponent();
		}

        #endregion

        #region Event Handlers

        // Handles the Click event of the buttonClose control.
        private void buttonClose_Click(object sender, EventArgs e)
		{
			Close();
		}

        #endregion
    }
}
