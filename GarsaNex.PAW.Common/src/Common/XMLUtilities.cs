using System.Security;

namespace GarsaNex.PAW.Common
{
    public static partial class XMLUtilities
    {
        /// <summary>Escapes text for use in XML attribute values and names.</summary>
        public static string Encode(this string text)
        {
            return text == null ? null : SecurityElement.Escape(text);
        }

        /// <summary>Reverses Encode.</summary>
        public static string Decode(this string text)
        {
            return text?.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&apos;", "'").Replace("&amp;", "&");
        }
    }
}
