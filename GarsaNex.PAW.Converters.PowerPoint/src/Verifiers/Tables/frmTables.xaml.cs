/*
 * User control for table settings that hands the text of its label blocks to its header row and
 * column controls and selects a text box's whole contents when it gets focus.
 */
using NumericUpDown;
using System.Windows;
using System.Windows.Controls;

namespace GarsaNex.PAW.Converters.PowerPoint.Verifiers.Tables
{
    /// <summary>
    /// Interaction logic for frmTables.xaml
    /// </summary>
    public partial class frmTables : UserControl
    {
        public frmTables()
        {
            InitializeComponent();

            // This runs after InitializeComponent because the named elements from the XAML are
            // only created by that call.
            HeaderColumns.HelpText(txtBlockColumnHeaders.Text);
            HeaderRows.HelpText(txtBlockRowHeaders.Text);
            Loaded +=new RoutedEventHandler(frmTables_Loaded);
        }

        /// <summary>
        /// Selecting all on focus lets typing replace the current value; the cast throws if the
        /// handler is attached to anything but a TextBox.
        /// </summary>
        private void TextBox_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }
    }
}
