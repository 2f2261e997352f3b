/*
 * When the WPF panel finishes loading, focus goes to the header-rows input. When Globals.IsSDKDocx
 * is set, the presentation options, complex-table panel, misaligned-cell text and both
 * linearization choices are collapsed.
 */
using System.Windows;
using System.Windows.Controls;

using Utility = GarsaNex.PAW.Common.Utilities;
using ResourceManager = GarsaNex.PAW.Common.ResourceManager;
using GarsaNex.PAW.Common;

namespace GarsaNex.PAW.Converters.PowerPoint.Verifiers.Tables
{
    public partial class frmTables : UserControl
    {
        void frmTables_Loaded(object sender, RoutedEventArgs e)
        {
            HeaderRows.TextSource.Focus();

            if (Globals.IsSDKDocx)
            {
                this.pan_Presentation_Options.Visibility = Visibility.Collapsed;
                // This is a chained assignment: rtbMisalignedCells is collapsed first, and
                // panComplexTable then takes the same value.
                this.panComplexTable.Visibility = this.rtbMisalignedCells.Visibility = Visibility.Collapsed;
                this.rb_Linearize_Horzintally.Visibility = Visibility.Collapsed;
                this.rb_LineraizeVertically.Visibility = Visibility.Collapsed;
            }

        }
    }
}
