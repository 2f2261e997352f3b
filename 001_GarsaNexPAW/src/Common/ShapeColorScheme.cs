using System.Drawing;

namespace GarsaNex.PAW.Common.CommonFunctions
{
    /// <summary>Fore (font) and back colour found for a shape or table cell.</summary>
    public class ShapeColorScheme
    {
        public Color BackColor { get; set; }
        public Color FontColor { get; set; }
        /// <summary>True when FontColor is only the default, so a colour read elsewhere may replace it.</summary>
        public bool CanOverwriteFontColor { get; set; }
    }
}
