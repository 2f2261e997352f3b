/*
 * WPF user control that passes two text blocks' text to HeaderColumns and HeaderRows and selects a
 * text box's content on focus.
 */
using System.Windows;
using System.Windows.Controls;

namespace GarsaNex.PAW.Converters.Word.Verifiers.Tables
{
    /// <summary>
    ///     Interaction logic for frmTables.xaml
    /// </summary>
    public partial class frmTables : UserControl
    {
        #region Public Constructors

        public frmTables()
        {
            // Runs first because it creates the named elements read below.
            InitializeComponent();
            HeaderColumns.HelpText(txtBlockColumnHeaders.Text);
            HeaderRows.HelpText(txtBlockRowHeaders.Text);
        }

        #endregion Public Constructors

        #region Private Methods

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }

        #endregion Private Methods
    }
}
