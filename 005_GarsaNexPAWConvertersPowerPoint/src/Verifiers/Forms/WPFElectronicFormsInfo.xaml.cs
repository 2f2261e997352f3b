using System.Windows.Forms.Integration;
using System.Xaml;
using System.Windows;
using System.Windows.Controls;
using GarsaNex.PAW.Common;
using System.Web;

namespace GarsaNex.PAW.Converters.PowerPoint.Verifiers.Forms
{
    /// <summary>
    /// Interaction logic for wpfElectronicFormsInfo.xaml
    /// </summary>
    public partial class wpfElectronicFormsInfo : UserControl
    {
        public wpfElectronicFormsInfo()
        {
            InitializeComponent();
        }
        #region TextBox Events
        /// <summary>
        /// Selecting all text on focus lets the user type over the whole value at once, without
        /// clearing it first.
        /// </summary>
        private void TextBox_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // The cast assumes this handler is attached only to TextBox controls; any other sender
            // throws InvalidCastException.
            TextBox myTextBoxObj = (TextBox)sender;
            myTextBoxObj.SelectAll();
        }
        #endregion
    }
}
