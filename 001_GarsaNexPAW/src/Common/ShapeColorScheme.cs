using System;
using System.Drawing;

namespace GarsaNex.PAW.Common.CommonFunctions
{
    /// <summary>The colours an OpenXML reader finds for a shape or table cell: fill behind the text and the text colour.</summary>
    public class ShapeColorScheme
    {
        public Color BackColor { get; set; }
        public Color FontColor { get; set; }
        /// <summary>True when the font colour is a default, not one the document sets.</summary>
        public bool CanOverwriteFontColor { get; set; }
    }

    /// <summary>What the Word and PowerPoint OpenXML readers have in common for their callers.</summary>
    public interface IOpenXMLProcessor : IDisposable
    {
    }
}
