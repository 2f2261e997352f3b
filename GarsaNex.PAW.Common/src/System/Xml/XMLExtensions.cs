/*
 * Adds XmlDocument and XmlNode helpers that name attributes and elements through enMetaTags
 * values, mapped to strings by MetaDataFactory.GetEnumDescription. Attribute setters create the
 * attribute when it is missing and filter the value through a regex first. Other helpers walk
 * ParentNode chains to find depth, ancestors or a slash-joined path.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Xml
{
    public static class XMLExtensions
    {
        public static XmlElement CreateElement(this XmlDocument xdoc, enMetaTags tag)
        {
            return xdoc.CreateElement(MetaDataFactory.GetEnumDescription(tag));
        }

        public static XmlAttribute CreateAttribute(this XmlDocument xdoc, enMetaTags tag)
        {
            return xdoc.CreateAttribute(MetaDataFactory.GetEnumDescription(tag));
        }

        /// <summary>
        /// Counts ancestors recursively; the document element returns 1, because its parent is the
        /// XmlDocument, whose parent is null.
        /// </summary>
        public static int GetLevel(this XmlNode node)
        {
            if (node.ParentNode == null) return 0;

            return 1 + GetLevel(node.ParentNode);
        }


        public static void DeleteAttribute(this XmlNode node, enMetaTags tag)
        {
            var attr = MetaDataFactory.GetEnumDescription(tag);
            if (node.Attributes[attr] != null)
                node.Attributes.Remove(node.Attributes[attr]);
        }
        public static string GetXMLAttributeValue(this XmlNode node, enMetaTags tag)
        {
            var attr = MetaDataFactory.GetEnumDescription(tag);
            if (node.Attributes[attr] == null) return null;

            return node.Attributes[attr].Value;
        }

        public static void SetXMLAttributeValue(this XmlNode node, enMetaTags tag, object val)
        {
            var attr = MetaDataFactory.GetEnumDescription(tag);
            var attrNode = node.Attributes[attr];

            // A missing attribute is created and appended after any existing attributes.
            if (attrNode == null)
            {

                attrNode = node.OwnerDocument.CreateAttribute(attr);
                node.Attributes.Append(attrNode);
                
            }

            // Strips control characters U+0000–U+0008, U+000B, U+000C and U+000E–U+001F, which XML
            // 1.0 text cannot hold, while tab, LF and CR stay; a null val stores null.
            attrNode.Value = (val == null ? null : ReplaceHexadecimalSymbols(val.ToString()));
        }

        public static void SetXMLAttributeValueWithSpecialCharacters(this XmlNode node, enMetaTags tag, object val)
        {
            var attr = MetaDataFactory.GetEnumDescription(tag);
            var attrNode = node.Attributes[attr];

            if (attrNode == null)
            {

                attrNode = node.OwnerDocument.CreateAttribute(attr);
                node.Attributes.Append(attrNode);

            }

            // Unlike SetXMLAttributeValue, this removes every non-ASCII character and leaves
            // control characters, so "café" is stored as "caf".
            attrNode.Value = (val == null ? null : ReplaceHexadecimalSymbolsWithout_SpecialCharacters(val.ToString()));
        }

        public static void GetAllAttributes(this XmlNode node, XmlNode source)
        {
            foreach (XmlAttribute item in source.Attributes)
            {
                // Each source attribute name must be an enMetaTags description or member name,
                // otherwise an ArgumentException stops the loop with earlier attributes already
                // copied.
                enMetaTags tag = MetaDataFactory.GetValueFromDescription<enMetaTags>(item.Name);
                node.SetXMLAttributeValue(tag, item.Value);
            }
        }
        public static void SetAttribute(this XmlNode node, XmlNode source, enMetaTags tag)
        {
            // If source lacks the attribute, node still gets it, with a null value.
            node.SetXMLAttributeValue(tag, source.GetXMLAttributeValue(tag));
        }
        public static bool HasParent(this XmlNode child, XmlNode parent)
        {
            // Starts at the parent, so a node is never its own parent; matching is by reference.
            while (child.ParentNode != null)
            {
                if (child.ParentNode == parent)
                {
                    return true;
                }
                child = child.ParentNode;
            }

            return false;
        }
        public static bool HasParent(this XmlNode child, string parentName)
        {
            while (child.ParentNode != null)
            {
                // Compares LocalName only, so prefixes and namespaces are ignored.
                if (child.ParentNode.LocalName == parentName)
                {
                    return true;
                }
                child = child.ParentNode;
            }

            return false;
        }

        public static bool IsOrHasParentWithAttribute(this XmlNode child, string[] parentName, enMetaTags att, string val)
        {
            XmlNode tmp = child;
            // Unlike HasParent, the starting node itself is tested too; the attribute is read only
            // for nodes whose name is listed, and a null val matches a node lacking the attribute.
            while (tmp != null)
            {
                if (parentName.Any(a => a == tmp.LocalName) && tmp.GetXMLAttributeValue(att) == val)
                {
                    return true;
                }
                tmp = tmp.ParentNode;
            }

            return false;
        }      
      
        public static XmlNode CreateChild(this XmlNode node, string name)
        {
            // Creates an element in no namespace and appends it as the last child.
            XmlNode child = node.OwnerDocument.CreateNode(System.Xml.XmlNodeType.Element, name, "");
            node.AppendChild(child);

            return child;
        }

        public static string GetPath(this XmlNode node)
        {
            string s = node.Name;
            // Prepends each ancestor's Name, so for <a><b/></a> in a document, b yields
            // "#document\a\b".
            while (node.ParentNode != null)
            {
                s = node.ParentNode.Name + "\\" + s;
                node = node.ParentNode;
            }

            return s;
        }
        private static string ReplaceHexadecimalSymbols(string txt)
        {
            string s = @"[\u0000-\u0008\u000B\u000C\u000E-\u001F]";

            return Regex.Replace(txt, s, "", RegexOptions.Compiled);
        }

        private static string ReplaceHexadecimalSymbolsWithout_SpecialCharacters(string txt)
        {
 
            string s = @"[^\u0000-\u007F]";

            return Regex.Replace(txt, s, "", RegexOptions.Compiled);
        }
    }
}
