using System;
using System.Drawing;

namespace GarsaNex.PAW.Common.CommonFunctions
{
    /// <summary>Checks and helpers shared by the Word and PowerPoint checkpoints.</summary>
    public static class CommonFuntions
    {
        /// <summary>
        /// Puts one line break at the caret of a checkpoint's text box, in place of any selected
        /// text, and leaves the caret after it.
        /// </summary>
        public static void InsertLineBreak(System.Windows.Controls.TextBox textBox)
        {
            int caret = textBox.SelectionStart;
            textBox.SelectedText = Environment.NewLine;
            textBox.Select(caret + Environment.NewLine.Length, 0);
        }

        /// <summary>True when the WCAG 2.0 contrast ratio of the two colours is below 4.5:1.</summary>
        public static bool HasContrastIssue(Color fore, Color back)
        {
            double l1 = Luminance(fore), l2 = Luminance(back);
            return (Math.Max(l1, l2) + 0.05) / (Math.Min(l1, l2) + 0.05) < 4.5;
        }

        private static double Luminance(Color c)
        {
            Func<byte, double> channel = v =>
            {
                double s = v / 255.0;
                return s <= 0.03928 ? s / 12.92 : Math.Pow((s + 0.055) / 1.055, 2.4);
            };
            return 0.2126 * channel(c.R) + 0.7152 * channel(c.G) + 0.0722 * channel(c.B);
        }
    }
}
