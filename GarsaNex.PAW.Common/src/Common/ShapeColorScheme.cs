using System.Drawing;

namespace GarsaNex.PAW.Common.CommonFunctions
{
    /// <summary>Fore (font) and back colour found for a shape or table cell.</summary>
    public class ShapeColorScheme
    {
        /// <summary>White (a slide's ground) until a fill is found; the checkpoints then look behind the shape.</summary>
        public Color BackColor { get; set; } = Color.White;
        public Color FontColor { get; set; } = Color.Black;
        /// <summary>True when FontColor is only the default, so a colour read elsewhere may replace it.</summary>
        public bool CanOverwriteFontColor { get; set; }
    }
}
