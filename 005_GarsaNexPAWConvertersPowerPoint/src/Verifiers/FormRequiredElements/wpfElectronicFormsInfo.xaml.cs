using GarsaNex.PAW.Common;
using GarsaNex.PAW.Common.PDFDOM.DataProvider;
using GarsaNex.PAW.Common.PDFDOM.PDFNode;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Microsoft.Office.Interop.PowerPoint;

namespace GarsaNex.PAW.Converters.PowerPoint.Verifiers.FormRequiredElements
{
    /// <summary>
    /// Interaction logic for wpfElectronicFormsInfo.xaml
    /// </summary>
    public partial class wpfElectronicFormsInfo : System.Windows.Controls.UserControl
    {
        public wpfElectronicFormsInfo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Selects the whole text when a box gets focus, so typing replaces the old value. The cast
        /// assumes the handler is only wired to TextBox controls.
        /// </summary>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as System.Windows.Controls.TextBox).SelectAll();
        }
    }
}
