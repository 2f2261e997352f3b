using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace NumericUpDown
{
    /// <summary>WPF whole-number box with up/down buttons (never below zero).</summary>
    public class IntegerUpDown : UserControl
    {
        public TextBox TextSource { get; } = new TextBox { Text = "0", VerticalContentAlignment = VerticalAlignment.Center, MinWidth = 40 };

        public IntegerUpDown()
        {
            // A RepeatButton keeps raising Click while it is held, so holding it keeps stepping
            // the value.
            var up = new RepeatButton { Content = "\u25B2", FontSize = 7 };
            var down = new RepeatButton { Content = "\u25BC", FontSize = 7 };
            up.Click += (s, e) => Value++;
            down.Click += (s, e) => Value--;
            // Writing the parsed value back tidies the text when the box loses focus: "-3" or
            // "abc" becomes "0", and "007" becomes "7".
            TextSource.LostFocus += (s, e) => Value = Value;
            var buttons = new UniformGrid { Rows = 2, Columns = 1 };
            buttons.Children.Add(up);
            buttons.Children.Add(down);
            var panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Right);
            panel.Children.Add(buttons);
            panel.Children.Add(TextSource);
            Content = panel;
        }

        public int Value
        {
            // Empty, non-numeric, negative and out-of-range text all read as 0, so Value is never
            // negative.
            get { int v; return int.TryParse(TextSource.Text, out v) && v > 0 ? v : 0; }
            // Negative values are stored as 0.
            set { TextSource.Text = (value < 0 ? 0 : value).ToString(); }
        }

        public void SetValue(int value)
        {
            Value = value;
        }

        /// <summary>Gives the box the text a screen reader reads for it.</summary>
        public void HelpText(string text)
        {
            AutomationProperties.SetHelpText(TextSource, text);
            AutomationProperties.SetName(TextSource, text);
        }
    }
}
