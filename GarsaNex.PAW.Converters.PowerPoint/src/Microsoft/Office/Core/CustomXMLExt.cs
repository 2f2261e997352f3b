/*
 * Extension methods that store metadata in Office custom XML. Children are found by element name
 * plus an ID attribute through an XPath query and are created on demand. Attributes are named by
 * the description of an enMetaTags value, and their values are encoded on write and decoded on
 * read. GetChildAttribute and SetChildAttribute combine both layers and always create the child
 * first.
 */
using System.Xml;
using GarsaNex.PAW.Common;
using System.Linq.Expressions;

namespace Microsoft.Office.Core
{
    public static class CustomXMLExt
    {
        public static string GetChildAttribute(this CustomXMLNode parent, string childNodeName, string ChildID, enMetaTags tag, string def)
        {
            // Reading has side effects here: a missing child is created, and GetAttribute then
            // writes the default into it.
            return GetChild(parent, childNodeName, ChildID,true).GetAttribute(tag, def);
        }
        public static void SetChildAttribute(this CustomXMLNode parent, string childNodeName, string ChildID, enMetaTags tag,string val)
        {
            GetChild(parent, childNodeName, ChildID, true).SetAttribute( tag, val);
        }

        public static CustomXMLNode AddChild(this CustomXMLNode parent, string name, string id)
        {
            // Looking up first keeps one child per name and ID, so repeated calls return the
            // existing node instead of appending a duplicate.
            var child = parent.SelectSingleNode(name + "[@ID='" + id + "']");
            if(child == null)
            {
                parent.AppendChildSubtree("<"+name+" ID='"+id.ToString()+"' />");
                // The same query is run again to get the node that was just appended.
                child = parent.SelectSingleNode(name + "[@ID='" + id + "']");
            }
            return child;
        }
        public static CustomXMLNode GetChild(this CustomXMLNode parent, string name, string id, bool bCreate=true)
        {
            var child = parent.SelectSingleNode(name + "[@ID='" + id + "']");
            // With bCreate false, a missing child yields null, so callers must check for it.
            if (child == null && bCreate)
            {
                child = parent.AddChild(name, id);
            }
            return child;
        }
        public static bool DeleteChild(this CustomXMLNode parent, string name, string id)
        {
            var child = parent.SelectSingleNode(name + "[@ID='" + id + "']");
            if (child != null)
            {
                child.Delete();
                return true;
            }
            return false;
        }

        public static void SetAttribute(this CustomXMLNode parent, enMetaTags tag, string val)
        {
            var sAtt = MetaDataFactory.GetEnumDescription(tag);
            foreach (CustomXMLNode att in parent.Attributes)
            {
                if (att.BaseName == sAtt)
                {
                    // An existing attribute is overwritten in place, and a new one is appended
                    // below only when none matches.
                    att.Text = XMLUtilities.Encode(val);
                    return;
                }
            }
            parent.AppendChildNode(sAtt, "", MsoCustomXMLNodeType.msoCustomXMLNodeAttribute, XMLUtilities.Encode(val));
        }

        public static string GetAttribute(this CustomXMLNode parent, enMetaTags tag, string def = "")
        {
            var sAtt = MetaDataFactory.GetEnumDescription(tag);
            foreach (CustomXMLNode att in parent.Attributes)
            {
                if (att.BaseName == sAtt)
                {
                    return XMLUtilities.Decode(att.Text);
                }
            }
            // A missing attribute is stored with the default, so afterwards IsAttributeExist
            // reports true and later reads return this value.
            parent.AppendChildNode(sAtt, "", MsoCustomXMLNodeType.msoCustomXMLNodeAttribute, XMLUtilities.Encode(def));
            return def;
        }

        public static bool IsAttributeExist(this CustomXMLNode node, enMetaTags tag)
        {
            var sAtt = MetaDataFactory.GetEnumDescription(tag);
            foreach (var item in node.Attributes)
            {
                if (((CustomXMLNode)item).BaseName == sAtt)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
