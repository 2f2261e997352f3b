/*
 * WPF user control hosted by the styles-mapping form, which uses its PDF tag combo box and
 * bookmark check box.
 */
using System.Windows;
using System.Windows.Controls;

namespace GarsaNex.PAW.Converters.Word.Verifiers.StyleMapping
{
    /// <summary>
    /// Interaction logic for wpfStylesMappingInfo.xaml
    /// </summary>
    public partial class wpfStylesMappingInfo : UserControl
    {
        public wpfStylesMappingInfo()
        {
            InitializeComponent();
        }
    }
}
