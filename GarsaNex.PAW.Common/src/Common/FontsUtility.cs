using System;
using System.Collections.Generic;
using System.Drawing.Text;

namespace GarsaNex.PAW.Common
{
    /// <summary>
    /// Every result is either the input, a map value or a prefix of the trimmed input; no check is
    /// made that the font is installed.
    /// </summary>
    public static class FontsUtility
    {
        // Maps modern/variable font names to their base font families.
        // This is critical for environments where these fonts are not installed,
        // allowing us to fall back to the closest match instead of a generic serif.
        private static readonly Dictionary<string, string> FontFallbackMap = 
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                // Segoe UI Variable family (Windows 11)
                { "Segoe UI Variable Display Semib", "Segoe UI" },
                { "Segoe UI Variable Display", "Segoe UI" },
                { "Segoe UI Variable Text", "Segoe UI" },
                { "Segoe UI Variable Small", "Segoe UI" },
                { "Segoe UI Variable", "Segoe UI" },
                
                // Other Windows 11 variable fonts
                { "Calibri Variable", "Calibri" },
                
                // Google Fonts - modern web fonts
                { "inter", "Segoe UI" },
                { "roboto", "Arial" },
                { "lato", "Calibri" },
                { "montserrat", "Arial" },
                { "playfair", "Georgia" },
                { "fira code", "Consolas" },
                { "source sans", "Calibri" },
                { "open sans", "Calibri" },
                { "cabin", "Calibri" },
                { "work sans", "Segoe UI" },
                { "overpass", "Tahoma" },
                { "pt sans", "Calibri" },
                { "ibm plex", "Segoe UI" },
            };

        /// <summary>
        /// Returns a font name that can be used for rendering, mapping any modern/variable 
        /// font names to their base font families for systems where these fonts are not installed.
        /// </summary>
        /// <param name="fontName">The detected font family name.</param>
        /// <returns>A font name that can be safely used for rendering.</returns>
        public static string GetSafeFontName(string fontName)
        {
            // Null, empty or whitespace-only names are returned as given, without trimming.
            if (string.IsNullOrWhiteSpace(fontName))
                return fontName;

            // Lookup is case-insensitive but matches only the whole trimmed name, so "Roboto" maps
            // to Arial while "Roboto Mono" is returned unchanged.
            string normalizedName = fontName.Trim();

            // First, try to find an exact match in the fallback map
            if (FontFallbackMap.TryGetValue(normalizedName, out string mappedFont))
            {
                return mappedFont;
            }

            // If no exact match, check for partial matches (case-insensitive)
            // This handles cases like "SEGOE UI VARIABLE" or "Calibri Variable Display"
            string lower = normalizedName.ToLowerInvariant();
            // Unmapped names are cut at the first " variable", keeping the original casing:
            // "CALIBRI Variable Display" gives "CALIBRI". The > 0 test requires text before the
            // keyword.
            int variableKeywordIndex = lower.IndexOf(" variable");
            if (variableKeywordIndex > 0)
            {
                // Extract the base font name before " Variable"
                string baseFontName = normalizedName.Substring(0, variableKeywordIndex).Trim();
                return baseFontName;
            }

            // Return original name if no mapping needed
            return normalizedName;
        }
    }
}
