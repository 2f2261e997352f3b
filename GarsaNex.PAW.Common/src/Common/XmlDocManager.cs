/*
 * An XmlDocument that remembers the path it was last loaded from or saved to, and stamps a fresh
 * GUID string under the GID meta tag on each node made by its CreateNode and CreateElement
 * methods. Saving first checks write permission and shows an error box instead of writing when it
 * is denied. Load or a permitted Save(string) sets the remembered path, which the parameterless
 * Save then reuses.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Security;


namespace GarsaNex.PAW.Common
{
	/// <summary>
	/// Summary description for XmlDocManager.
	/// </summary>
	public class XmlDocManager : XmlDocument
	{
		/// <summary>
		/// Set by the filename constructor, Load, and a permitted Save(string); null until one of
		/// these runs.
		/// </summary>
		private string _filename;

		public string Filename
		{
			get
			{
				return _filename;
			}
		}

		public XmlDocManager()
		{
		}
		public XmlDocManager(string filename)
		{
			_filename = filename;
		}

		/// <summary>
		/// child is an XPath relative to Parent; a match is returned unchanged and defaultValue is
		/// ignored, otherwise a new element (with a GID, via the CreateNode override) holding
		/// defaultValue is appended.
		/// </summary>
		public XmlNode EnsureExist(XmlNode Parent, string child, string defaultValue)
		{
			XmlNode retNode = Parent.SelectSingleNode(child);
			if (retNode == null)
			{
				retNode = CreateNode(XmlNodeType.Element, child, "");
				retNode.InnerText = defaultValue;
				Parent.AppendChild(retNode);
			}

			return retNode;
		}

		/// <summary>
		/// Save the XML file
		/// </summary>
		// check for permission to write
		public override void Save(string filename)
		{
			// On denial the method returns without saving and without changing the remembered
			// filename.
			if(!SecurityManager.IsGranted(new FileIOPermission(FileIOPermissionAccess.Write, filename)))
			{
				TopMostMessageBoxEx.Show(ResourceManager.GetString("MSG_FOLDER_PERMISSION", filename),
					ResourceManager.ApplicationShortName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			else
			{
				base.Save(filename);
				_filename = filename;
			}
		}

		public bool Save()
		{
			try
			{
				// Returns false after the error box when writing is denied, true after a
				// successful write.
				if(!SecurityManager.IsGranted(new FileIOPermission(FileIOPermissionAccess.Write, _filename)))
				{
					TopMostMessageBoxEx.Show(ResourceManager.GetString("MSG_FOLDER_PERMISSION",
						_filename),
						ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
				else
				{
					base.Save(_filename);
				}
			}
			catch(Exception exception)
			{
				// Any failure inside the try, including from the permission check, reaches callers
				// as a plain Exception carrying this prefix plus the original message.
				throw new Exception("Error saving XML data.\n\n" + exception.Message);
			}
			return true;
		}

		public override void Load(string filename)
		{
			base.Load(filename);
			_filename = filename;
		}

		/// <summary>
		/// Add a new altribute to an existing node
		/// </summary>
		public bool XXXAddAttribute(XmlNode node, enMetaTags tag, string value)
		{
			XmlAttribute attribute;
			try
			{
				// add the attribute to the node
				string sTag = MetaDataFactory.GetEnumDescription(tag);
				// node.Attributes is null for non-element nodes, so such a node ends in the catch
				// and yields false.
				attribute = CreateAttribute(sTag);
				attribute.Value = value;
				node.Attributes.Append(attribute);
			}
			catch(Exception ex)
			{
				// Only AccessViolationException is logged; every other failure just returns false.
				if(ex is AccessViolationException)
					ErrorLogger.LogException(ex);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Create Xml Node With Attribute
		/// </summary>
		public XmlNode CreateNodeWithAttributes(string name, string namespaceURI, Dictionary<enMetaTags, object> attributs)
		{
			XmlNode retNode = CreateNode(XmlNodeType.Element, name, namespaceURI);

			foreach (enMetaTags tags in attributs.Keys)
			{
				// Null values are passed on as null; all others as their ToString text.
				retNode.SetXMLAttributeValue(tags, attributs[tags] == null ? null : attributs[tags].ToString());
			}
			return retNode;
		}

		/// <summary>
		/// create node, and assing unique id to it
		/// </summary>
		public override XmlNode CreateNode(string nodeTypeString, string name, string namespaceURI)
		{
			XmlNode node = base.CreateNode(nodeTypeString, name, namespaceURI);
			node.SetXMLAttributeValue(enMetaTags.GID, Guid.NewGuid().ToString());
			return node;
		}

		/// <summary>
		/// create node, and assing unique id to it
		/// </summary>
		public override XmlNode CreateNode(XmlNodeType type, string name, string namespaceURI)
		{
			XmlNode node = base.CreateNode(type, name, namespaceURI);
			node.SetXMLAttributeValue(enMetaTags.GID, Guid.NewGuid().ToString());
			return node;
		}

		public override XmlNode CreateNode(XmlNodeType type, string prefix, string name, string namespaceURI)
		{
			XmlNode node = base.CreateNode(type, prefix, name, namespaceURI);
			node.SetXMLAttributeValue(enMetaTags.GID, Guid.NewGuid().ToString());
			return node;
		}

		/// <summary>
		/// create node, and assing unique id to it
		/// </summary>
		public XmlNode CreateElement(string name, string namespaceURI)
		{
			// These CreateElement methods hide rather than override the base ones, so the GID is
			// added only when called through an XmlDocManager-typed reference.
			XmlNode node = base.CreateNode(XmlNodeType.Element, name, namespaceURI);
			node.SetXMLAttributeValue(enMetaTags.GID, Guid.NewGuid().ToString());
			return node;
		}
		/// <summary>
		/// create node, and assing unique id to it
		/// </summary>
		public XmlNode CreateElement(string name)
		{
			XmlNode node = base.CreateNode(XmlNodeType.Element, name, "");
			node.SetXMLAttributeValue(enMetaTags.GID, Guid.NewGuid().ToString());
			return node;
		}
	}
}
