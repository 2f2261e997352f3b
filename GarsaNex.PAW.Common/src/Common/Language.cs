/*
 * Collects the specific and installed Win32 cultures once into a static array when the type
 * initializes, and offers name lists and lookups between a culture's Name and DisplayName. An
 * instance is a simple pair whose ToString joins the two with " - ".
 */
using System;
using System.Linq;
using System.Globalization;

namespace GarsaNex.PAW.Common
{
   
    public class Language
    {
        public string DisplayName { get; set; }
        public string Name { get; set; }
        public override string ToString()
        {
            return DisplayName + " - " + Name;
        }
        /// <summary>
        /// Taken once. The three list properties and the lookups all project from this array, so
        /// their order and contents line up index for index.
        /// </summary>
        static readonly CultureInfo[] cinfo = CultureInfo.GetCultures(CultureTypes.SpecificCultures | CultureTypes.InstalledWin32Cultures);

        public static string[] NameList
        {
            get { return cinfo.Select(a => a.Name).ToArray(); }
        }

        public static string[] DisplayNameList
        {
            get { return cinfo.Select(a => a.DisplayName).ToArray(); }
        }

        public static string[] CompoundNameList
        {
            get { return cinfo.Select(a => a.DisplayName + '-' + a.Name).ToArray(); }
        }

        public static CultureInfo[] Languages
        {
            // Queries the cultures again on each call instead of using cinfo, returning a fresh
            // array each time.
            get { return CultureInfo.GetCultures(CultureTypes.SpecificCultures | CultureTypes.InstalledWin32Cultures); }
        }

        /// <summary>
        /// Exact, case-sensitive match. It returns null when nothing matches, and the first match
        /// if display names repeat.
        /// </summary>
        public static String GetNameFromDisplayName(string displayName)
        {
            return cinfo.Where(a => a.DisplayName == displayName).Select(a => a.Name).FirstOrDefault();
        }

        public static String GetDisplayNameFromName(string name)
        {
            return cinfo.Where(a => a.Name == name).Select(a => a.DisplayName).FirstOrDefault();
        }
        public static String GetCompoundNameFromName(string name)
        {
            // Joins with a bare hyphen, like CompoundNameList and unlike the spaced form ToString
            // uses. Returns null when the name is unknown.
            return cinfo.Where(a => a.Name == name).Select(a => a.DisplayName +"-" + a.Name ).FirstOrDefault();
        }
    }
}
