namespace GarsaNex.PAW.Converters.PowerPoint.Properties
{
    /// <summary>Images of the PowerPoint converter, embedded from src/Resources.</summary>
    internal static class Resources
    {
        /// <summary>The grey-filter lens frame (300x300, transparent inside the ring) drawn over the screen capture.</summary>
        internal static global::System.Drawing.Bitmap Filter
        {
            get
            {
                using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("GarsaNex.PAW.Converters.PowerPoint.Resources.Filter.png"))
                    return new global::System.Drawing.Bitmap(stream);
            }
        }
    }
}
