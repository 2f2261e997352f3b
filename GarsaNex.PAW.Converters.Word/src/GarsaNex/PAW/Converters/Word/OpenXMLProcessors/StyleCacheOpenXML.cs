/*
 * Process-wide lookup of styles by either style ID or name, ignoring case. Load clears every entry
 * before adding, and Add merges one style. Each style is stored under both keys, and a later style
 * sharing an ID or name overwrites the earlier entry. Find returns null for a null or unknown key.
 */
using System;
using System.Collections.Generic;

namespace GarsaNex.PAW.Converters.Word.OpenXMLProcessors
{
    public static class StyleCacheOpenXML
    {
        private static readonly Dictionary<string, StyleUtilityOpenXML> _cache = new Dictionary<string, StyleUtilityOpenXML>(StringComparer.OrdinalIgnoreCase);

        public static void Load(IEnumerable<StyleUtilityOpenXML> styles)
        {
            _cache.Clear();
            foreach (var s in styles)
            {
                if (!string.IsNullOrEmpty(s.StyleId))
                    _cache[s.StyleId] = s;
                if (!string.IsNullOrEmpty(s.Name))
                    _cache[s.Name] = s;
            }
        }

        public static void Add(StyleUtilityOpenXML style)
        {
            if (!string.IsNullOrEmpty(style.StyleId))
                _cache[style.StyleId] = style;
            if (!string.IsNullOrEmpty(style.Name))
                _cache[style.Name] = style;
        }

        public static StyleUtilityOpenXML Find(string styleIdOrName)
        {
            if (styleIdOrName != null && _cache.TryGetValue(styleIdOrName, out var s))
                return s;
            return null;
        }
    }
}
