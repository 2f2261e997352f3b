/*
 * Code-behind for the WPF control hosted in frmPPStyleMapping; its constructor only loads the
 * XAML-defined label, tag combo and bookmark checkbox.
 */
using System.Windows;
using System.Windows.Controls;

namespace GarsaNex.PAW.Converters.PowerPoint.Verifiers.StyleMapping
{
    /// <summary>
    /// Interaction logic for wpfPPStyleMapping.xaml
    /// </summary>
    public partial class wpfPPStylesMapping : System.Windows.Controls.UserControl
    {
        public wpfPPStylesMapping()
        {
            InitializeComponent();
        }
    }
}
