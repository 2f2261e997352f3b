/*
 * Code-behind for a WPF user control that builds its XAML-defined content when constructed and
 * selects all text in headingChkLbl whenever that element gets focus, so its contents are
 * highlighted as one block.
 */
using System.Windows;
using System.Windows.Controls;
using static GarsaNex.PAW.Converters.PowerPoint.PPUtility;
using GarsaNex.PAW.Common;
using System.Windows.Interop;
using System.Windows.Automation.Peers;
using System.Runtime;

namespace GarsaNex.PAW.Converters.PowerPoint.Verifiers.HeadingNesting
{
    /// <summary>
    /// Interaction logic for wpfHeadingNestingInfo.xaml
    /// </summary>
    public partial class wpfHeadingNestingInfo : UserControl
    {
        public wpfHeadingNestingInfo()
        {
            InitializeComponent();
        }

        private void headingChkLbl_GotFocus(object sender, RoutedEventArgs e)
        {
            headingChkLbl.SelectAll();
        }
    }
}
