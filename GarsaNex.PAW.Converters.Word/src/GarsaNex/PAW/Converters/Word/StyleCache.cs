/*
 * Memoises style lookups against MSWordUtility.StylesList, keyed by name and id together under one
 * lock. An id match is tried before a name match, and a name may match either a style's Name or
 * its StyleId. Results, including misses, stay cached until ClearCache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarsaNex.PAW.Common;

namespace GarsaNex.PAW.Converters.Word
{
    /// <summary>
    ///     Keeps style lookups in a dictionary to avoid searching each time
    /// </summary>
    public static class StyleCache
    {
        //this will speed up getting paragraphs and charactor styles instead od find again an again
        private static readonly Dictionary<string, StyleUtility> _styleCache =
            new Dictionary<string, StyleUtility>(StringComparer.OrdinalIgnoreCase);

        // Guards the cache against concurrent access.
        private static readonly object _cacheLock = new object();


        public static StyleUtility FindStyle(string styleName, string styleId)
        {
            // Returns null without caching when both inputs are blank.
            if (string.IsNullOrWhiteSpace(styleName) && string.IsNullOrWhiteSpace(styleId)) return null;

            // Example: name "Heading 1" with a null id gives key "Heading 1|", and the
            // case-insensitive comparer lets "heading 1|" hit the same entry.
            var key = styleName + "|" + styleId;
            lock (_cacheLock)
            {
                if (_styleCache.TryGetValue(key, out var cached)) return cached;
                StyleUtility result = null;
                if (!string.IsNullOrWhiteSpace(styleId))
                {
                    result = MSWordUtility.StylesList.FirstOrDefault(t =>
                        string.Equals(styleId, t.StyleId, StringComparison.OrdinalIgnoreCase));
                }

                if (result == null && !string.IsNullOrWhiteSpace(styleName))
                {
                    result = MSWordUtility.StylesList.FirstOrDefault(t =>
                        string.Equals(styleName, t.Name, StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(styleName, t.StyleId, StringComparison.OrdinalIgnoreCase));
                }

                // A miss is stored as null too, so later calls return null from TryGetValue
                // without rescanning StylesList.
                _styleCache[key] = result;
                return result;
            }
        }

        public static void ClearCache()
        {
            lock (_cacheLock)
            {
                _styleCache.Clear();
            }
        }
    }
}
