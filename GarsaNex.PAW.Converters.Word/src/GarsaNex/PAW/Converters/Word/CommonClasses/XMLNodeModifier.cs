using System.Text;
using System.Xml;

namespace GarsaNex.PAW.Converters.Word.CommonClasses
{
    
    public static class XMLNodeModifier
    {
        public static string RemoveInvalidXmlChars(string input)
        {
            if (string.IsNullOrEmpty(input))
                return input;

            var sb = new StringBuilder();

            // Surrogate pairs are kept together; a lone surrogate half falls outside every
            // allowed range and is dropped.
            for (int i = 0; i < input.Length; i++)
            {
                char c = input[i];
                if (char.IsSurrogatePair(input, i))
                {
                    sb.Append(c).Append(input[i + 1]);
                    i++;
                }
                else if (IsValidXmlChar(c))
                    sb.Append(c);
            }

            return sb.ToString();
        }
        private static bool IsValidXmlChar(char c)
        {
            // XML 1.0 valid characters:
            // Tab (0x09), LF (0x0A), CR (0x0D)
            // 0x20-0xD7FF, 0xE000-0xFFFD, 0x10000-0x10FFFF
            return c == 0x9 ||
                   c == 0xA ||
                   c == 0xD ||
                   (c >= 0x20 && c <= 0xD7FF) ||
                   (c >= 0xE000 && c <= 0xFFFD) ||
                   (c >= 0x10000 && c <= 0x10FFFF);
        }

        /// <summary>
        /// Creates a new XmlNode with the specified element name while preserving the attributes and 
        /// the childnodes of the original node
        /// </summary>
        /// <param name="xml">The xml string of the original node</param>
        /// <param name="newName">Name of the newly created node id</param>
        /// <returns>Returns the newly created XmlNode</returns>
        public static XmlNode ChangeNodeName(string xml, string newName)
        {
            XmlDocument doc = new XmlDocument();
            // The input must be a single well-formed element, or LoadXml throws.
            doc.LoadXml(xml);
            XmlElement result = doc.DocumentElement;
            XmlElement newElement = doc.CreateElement(newName);

            foreach (XmlAttribute attribute in result.Attributes)
            {
                // Attributes are copied by qualified name and value only, so prefixed attributes
                // may lose their namespace on the new element.
                newElement.SetAttribute(attribute.Name, attribute.Value);
            }

            foreach (XmlNode child in result.ChildNodes)
                newElement.AppendChild(child.CloneNode(true));

            // The returned element belongs to a new private document and must be imported before
            // it is added to another document.
            doc.ReplaceChild(newElement, result);

            return newElement;
        }
   }
}
