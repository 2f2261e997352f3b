/*
 * Code-behind for a WPF user control whose only added behaviour is selecting all of a text box's
 * content when it gains focus.
 */
using System.Windows;

namespace GarsaNex.PAW.Common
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

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as System.Windows.Controls.TextBox).SelectAll();
        }
    }
}
