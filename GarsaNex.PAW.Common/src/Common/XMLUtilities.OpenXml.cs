using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace GarsaNex.PAW.Common
{
    /// <summary>Reading Word's flat-OPC WordOpenXML text (pkg:package with the document and styles parts).</summary>
    public static partial class XMLUtilities
    {
        private const string WNs = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        private static XmlNamespaceManager _officeXmlNameSpaceManager;

        /// <summary>Prefixes of the WordprocessingML package: pkg, w, wp, a, pic, r, v, o, mc, w14.</summary>
        public static XmlNamespaceManager OfficeXmlNameSpaceManager
        {
            get
            {
                if (_officeXmlNameSpaceManager == null)
                {
                    XmlNamespaceManager m = new XmlNamespaceManager(new NameTable());
                    m.AddNamespace("pkg", "http://schemas.microsoft.com/office/2006/xmlPackage");
                    m.AddNamespace("w", WNs);
                    m.AddNamespace("wp", "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing");
                    m.AddNamespace("a", "http://schemas.openxmlformats.org/drawingml/2006/main");
                    m.AddNamespace("pic", "http://schemas.openxmlformats.org/drawingml/2006/picture");
                    m.AddNamespace("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
                    m.AddNamespace("v", "urn:schemas-microsoft-com:vml");
                    m.AddNamespace("o", "urn:schemas-microsoft-com:office:office");
                    m.AddNamespace("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
                    m.AddNamespace("w14", "http://schemas.microsoft.com/office/word/2010/wordml");
                    _officeXmlNameSpaceManager = m;
                }
                return _officeXmlNameSpaceManager;
            }
        }

        private static XmlDocument LoadXml(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc;
        }

        private static string StyleOf(XmlNode node, string xpath)
        {
            return (node?.SelectSingleNode(xpath, OfficeXmlNameSpaceManager) as XmlElement)?.GetAttribute("val", WNs);
        }

        /// <summary>
        /// The style of the body: the character style (w:rStyle) when every run holds the same one, else the
        /// first paragraph's style (w:pStyle); "" when neither is set.
        /// </summary>
        public static string GetStyleID(this string wordOpenXml)
        {
            if (string.IsNullOrEmpty(wordOpenXml)) return string.Empty;
            XmlDocument doc = LoadXml(wordOpenXml);
            XmlNodeList runs = doc.SelectNodes("//w:body//w:r", OfficeXmlNameSpaceManager);
            string charStyle = null;
            foreach (XmlNode run in runs)
            {
                string rs = StyleOf(run, "w:rPr/w:rStyle") ?? string.Empty;
                if (charStyle == null) charStyle = rs;
                else if (charStyle != rs) { charStyle = string.Empty; break; }
            }
            if (!string.IsNullOrEmpty(charStyle)) return charStyle;
            return StyleOf(doc.SelectSingleNode("//w:body//w:p", OfficeXmlNameSpaceManager), "w:pPr/w:pStyle") ?? string.Empty;
        }

        /// <summary>
        /// One style id per character of a span's WordOpenXML (a run's w:rStyle, else its paragraph's w:pStyle;
        /// a paragraph or cell mark takes the paragraph's). Null when the characters found do not match text/count.
        /// </summary>
        public static string[] TryBuildCharStyleIdMap(string spanOpenXml, string text, int count)
        {
            if (string.IsNullOrEmpty(spanOpenXml) || text == null) return null;
            XmlDocument doc = LoadXml(spanOpenXml);
            List<string> ids = new List<string>();
            XmlNodeList paras = doc.SelectNodes("//w:body//w:p[not(ancestor::w:p)]", OfficeXmlNameSpaceManager);
            for (int p = 0; p < paras.Count; p++)
            {
                string pStyle = StyleOf(paras[p], "w:pPr/w:pStyle") ?? string.Empty;
                foreach (XmlNode run in paras[p].SelectNodes(".//w:r", OfficeXmlNameSpaceManager))
                {
                    string style = StyleOf(run, "w:rPr/w:rStyle");
                    if (string.IsNullOrEmpty(style)) style = pStyle;
                    foreach (XmlNode child in run.ChildNodes)
                    {
                        if (child.NamespaceURI != WNs) continue;
                        int n = child.LocalName == "t" ? child.InnerText.Length
                            : (child.LocalName == "tab" || child.LocalName == "br" || child.LocalName == "cr" || child.LocalName == "sym") ? 1 : 0;
                        for (int i = 0; i < n; i++) ids.Add(style);
                    }
                }
                // The paragraph mark, and in a table cell the end-of-cell mark, take the paragraph's style.
                while (ids.Count < text.Length && (text[ids.Count] == '\r' || text[ids.Count] == '\a'))
                    ids.Add(pStyle);
            }
            return (ids.Count == count && ids.Count == text.Length) ? ids.ToArray() : null;
        }

        /// <summary>The attribute (qualified name, e.g. "w:val") of the first node the XPath finds; "" when none.</summary>
        public static string getAttributeValue(this string xml, string xpath, string attribute)
        {
            XmlNode node = LoadXml(xml).SelectSingleNode(xpath, OfficeXmlNameSpaceManager);
            return node?.Attributes?[attribute]?.Value ?? string.Empty;
        }

        /// <summary>The attribute of subPath under the index-th (1-based) node of rowsXPath; "" when none.</summary>
        public static string getAttributeIndexedValue(string xml, string rowsXPath, int index, string subPath, string attribute)
        {
            XmlNodeList rows = LoadXml(xml).SelectNodes(rowsXPath, OfficeXmlNameSpaceManager);
            if (index < 1 || index > rows.Count) return string.Empty;
            XmlNode node = rows[index - 1].SelectSingleNode("." + subPath, OfficeXmlNameSpaceManager);
            return node?.Attributes?[attribute]?.Value ?? string.Empty;
        }

        /// <summary>The outer XML of the first table (w:tbl) in the body; null when there is none.</summary>
        public static string GetXMLTable(string wordOpenXml)
        {
            return LoadXml(wordOpenXml).SelectSingleNode("//w:body//w:tbl", OfficeXmlNameSpaceManager)?.OuterXml;
        }

        /// <summary>True when a table holds another table.</summary>
        public static bool IsNestedTableExists(string wordOpenXml)
        {
            return LoadXml(wordOpenXml).SelectSingleNode("//w:tbl//w:tbl", OfficeXmlNameSpaceManager) != null;
        }

        /// <summary>The w:style nodes of the package's styles part.</summary>
        public static XmlNodeList GetStyles(this string wordOpenXml)
        {
            return LoadXml(wordOpenXml).SelectNodes("//w:styles/w:style", OfficeXmlNameSpaceManager);
        }

        /// <summary>The value an XPath (ending in an attribute, e.g. "w:name/@w:val") selects under the node; null when none.</summary>
        public static string getAttributeFromNode(this XmlNode node, string xpath)
        {
            return node?.SelectSingleNode(xpath, OfficeXmlNameSpaceManager)?.Value;
        }
    }
}
