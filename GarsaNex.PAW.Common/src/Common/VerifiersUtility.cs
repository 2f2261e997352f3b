using System.Collections;
using System.Xml;

namespace GarsaNex.PAW.Common
{
	/// <summary>
	/// Summary description for VerifiersUtility.
	/// </summary>
	public class VerifiersUtility
	{
		/// <summary>
		/// Retrieve Verification Data XML Document for specific document
		/// </summary>
		public static XmlDocManager GetVerificationDataXmlDoc(string DocName)
		{
			// The cache is keyed by DocName, but the backing file path comes from
			// Globals.TempDocName, so every key loads or creates that same file.
			XmlDocManager document = (XmlDocManager)_documentVerifiersData[DocName];
			if(document == null)
			{
				document = new XmlDocManager();
				string savedDocPath = Globals.TempDocName + ".dc.xml";
				if(System.IO.File.Exists(savedDocPath))
				{
					//retrieve it
					document.Load(savedDocPath);
				}
				else
				{
					// create it
					XmlDeclaration xmldecl = document.CreateXmlDeclaration("1.0", "utf-8", null);
					XmlNode root = document.CreateElement("NCAW");
					document.InsertBefore(xmldecl, document.DocumentElement);
					document.AppendChild(root);
					document.Save(savedDocPath);
				}
				// Caching here means later calls for the same name share one in-memory document,
				// and edits stay unsaved until ResetDocumentData calls Save().
				_documentVerifiersData[DocName]= document;
			}
			return document;
		}
		/// <summary>
		/// Reset the verifiers data of the specified document
		/// </summary>
		public static void ResetDocumentData(string DocName)
		{
			XmlDocManager document = (XmlDocManager)_documentVerifiersData[DocName];
			if(document != null)
			{
				// Save() writes to the Filename set by Load or Save(string), so a document built
				// here is always written back to its own file.
				document.Save();
				// Assigning null keeps the key but clears the entry, so the next lookup sees null
				// and reloads from disk.
				_documentVerifiersData[DocName] = null;
			}
		}
		// keep cached version of each file verifier data
		private static Hashtable _documentVerifiersData = new Hashtable();
	}

}
