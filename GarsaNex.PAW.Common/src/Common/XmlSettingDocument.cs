/*
 * Reads and writes single settings in an XML file through fixed XPath expressions, one getter or
 * setter per setting. Setters funnel into SetSettingNodeValue and getters into GetSettingKey, and
 * both reach the file through the lazily loading XmlSetting property. The loaded document lives in
 * a static field, so all instances share whichever file was loaded first, while each instance
 * saves to its own FileName. Several values are written as //Licensing/... but read as
 * /productTitle/Licensing/..., which reach the same node only when the root element is named after
 * productTitle.
 */
using System;
using System.Xml;

namespace GarsaNex.PAW.Common
{
	/// <summary>
	/// Summary description for XmlSettingDocument.
	/// </summary>
	public class XmlSettingDocument
	{
		/// <summary>
		/// Static, so shared by every instance; assigned only while it is still null.
		/// </summary>
		private static XmlDocManager _xmlDocument;

		private string _fileName;
		private string _productTitle;
		/// <summary>
		/// A null or empty constructor argument falls back to
		/// CommonApplicationData\GarsaNex\PAW\Settings.xml. The trailing backslash is added only
		/// when it is missing, so it is never doubled.
		/// </summary>
		public string FileName
		{
			// The computed default is stored in _fileName, so the folder lookup runs once per
			// instance; the folder itself is not created here.
			get
			{
				if(string.IsNullOrEmpty(_fileName))
				{
					string settingFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
					if(!settingFolder.EndsWith(@"\"))
					{
						settingFolder += @"\";
					}
					settingFolder += @"GarsaNex\PAW\";
					_fileName = settingFolder + @"Settings.xml";
				}
				return _fileName;
			}
		}

		public XmlDocManager XmlSetting
		{
			get
			{
				// While the file is missing nothing is cached, so every access shows the warning
				// again and returns null, which callers treat as no settings available.
				if(_xmlDocument == null && !string.IsNullOrEmpty(FileName))
				{
					if(System.IO.File.Exists(FileName))
					{
						_xmlDocument = new XmlDocManager();
						_xmlDocument.Load(FileName);
					}
					else
					{
						TopMostMessageBoxEx.Show("The following error has occurred while attempting to validate CommonLook Office license:\n" +
							"Failed to locate Settings file: " + FileName, "CommonLook Office Warning");
					}
				}

				return _xmlDocument;
			}
		}

		/// <summary>
		/// fileName may be null or empty to fall back to the default path described on FileName.
		/// </summary>
		public XmlSettingDocument(string productTitle, string fileName)
		{
			_productTitle = productTitle;
			_fileName = fileName;
		}

		public void SetProductKey(string productKey)
		{
			// // matches a Licensing element at any depth; the first one in document order is
			// used.
			string xPath = "//Licensing/Key";
			SetSettingNodeValue(xPath, productKey);
		}

		public void SetOldProductKey(string productKey)
		{
			string xPath = "//Licensing/OldKey";
			SetSettingNodeValue(xPath, productKey);
		}

		public void SetProductVersion(string productVersion)
		{
			string xPath = "//Licensing/ProductVersion";
			SetSettingNodeValue(xPath, productVersion);
		}

		public void SetActivationKey(string activationKey)
		{
			string xPath = "//Licensing/ActivationKey";
			SetSettingNodeValue(xPath, activationKey);
		}

		public void SetServerAddress(string server)
		{
			string xPath = "//Licensing/Server";
			SetSettingNodeValue(xPath, server);
		}

		public void SetPort(string port)
		{
			string xPath = "//Licensing/Port";
			SetSettingNodeValue(xPath, port);
		}

		public void SetIsSecurity(string isSecurity)
		{
			string xPath = "//Licensing/Security";
			SetSettingNodeValue(xPath, isSecurity);
		}
		public void SetAutomaticUpdate(string value)
		{
			string xPath = "//Licensing/AutomaticUpdate";
			SetSettingNodeValue(xPath, value);
		}

		public void SetColorContrastCheck(string value)
		{
			string xPath = "//Licensing/EnableColorContrast";
			SetSettingNodeValue(xPath, value);
		}

		public void SetScreenReaderMode(string value)
		{
			string xPath = "//Licensing/ScreenReaderMode";
			SetSettingNodeValue(xPath, value);
		}
		public void SetUpdateTOC(string value)
		{
			string xPath = "//Licensing/UpdateTOC";
			SetSettingNodeValue(xPath, value);
		}
		public void SetKeepTrying(string value)
		{
			string xPath = "//Licensing/KeepTrying";
			SetSettingNodeValue(xPath, value);
		}
		public void SetShowOrderWarning(string value)
		{
			string xPath = "//Licensing/ShowOrderWarning";
			SetSettingNodeValue(xPath, value);
		}
		public void SetOrderPriority(string value)
		{
			string xPath = "//Licensing/OrderPriority";
			SetSettingNodeValue(xPath, value);
		}

		public void SetGenerateTagsUsing(string value)
		{
			string xPath = "//Licensing/GenerateTagsUsing";
			SetSettingNodeValue(xPath, value);
		}
		
		public void SetNumOfActiveMinutes(int Minutes)
		{
			// An absolute path from a root element named after _productTitle, unlike the
			// //Licensing setters.
			string xPath = "/" + _productTitle + "/NxOxM";
			SetSettingNodeValue(xPath, Minutes.ToString());
		}

		public bool GetNumOfActiveMinutes(out int value)
		{
			value = 0;
			string minutes = string.Empty;
			string xPath = "/" + _productTitle + "/NxOxM";
			// Returns true whenever the node exists; value stays 0 when the node is missing, empty
			// or not an integer, so "12a" gives true with 0.
			bool bResult = GetSettingKey(xPath, out minutes);
			if (minutes != string.Empty)
			{
				int.TryParse(minutes, out value);
			}
			return bResult;
		}

		public bool IsJustActivated()
		{
			string justActivatedValue;
			string xPath = "/" + _productTitle + "/Licensing/JustActivated";
			// A one-shot flag: stored text of exactly "True" is rewritten to "False" and saved, so
			// the first call returns true and the next false. bool.Parse ignores case, so "true"
			// returns true without being reset, and other non-empty text throws FormatException.
			bool bResult = GetSettingKey(xPath, out justActivatedValue) && !string.IsNullOrEmpty(justActivatedValue);
			if (bResult && justActivatedValue == bool.TrueString)
			{
				//reset it to False for next time
				SetSettingNodeValue(xPath, bool.FalseString);
			}
			return bResult && bool.Parse(justActivatedValue);
		}

		public bool GetProductKey(out string value)
		{
			string xPath = "//Licensing/Key";
			return GetSettingKey(xPath, out value) && !string.IsNullOrEmpty(value);
		}

		public bool GetOldProductKey(out string value)
		{
			string xPath = "//Licensing/OldKey";
			return GetSettingKey(xPath, out value) && !string.IsNullOrEmpty(value);
		}

		public bool GetProductVersion(out string value)
		{
			string xPath = "//Licensing/ProductVersion";
			return GetSettingKey(xPath, out value) && !string.IsNullOrEmpty(value);
		}

		public bool GetActivationKey(out string value)
		{
			string xPath = "//Licensing/ActivationKey";
			// Unlike the other key getters, an existing but empty node still returns true here.
			return GetSettingKey(xPath, out value);
		}

		public bool GetServerAddress(out string value)
		{
			string xPath = "//Licensing/Server";
			bool result = GetSettingKey(xPath, out value);
			if (result && string.IsNullOrEmpty(value))
			{
				result = false;
			}
			return result;
		}

		public bool GetIsSecurity(out string value)
		{
			string xPath = "//Licensing/Security";
			bool result = GetSettingKey(xPath, out value);
			if (result && string.IsNullOrEmpty(value))
			{
				result = false;
			}
			return result;
		}

		public bool GetPort(out string value)
		{
			string xPath = "//Licensing/Port";
			bool result = GetSettingKey(xPath, out value);
			if (result)
			{
				int tmpVal;
				// Empty or non-integer text such as "80a" gives false, though value is still
				// handed back.
				if (string.IsNullOrEmpty(value) || !int.TryParse(value, out tmpVal))
				{
					result = false;
				}
			}
			return result;
		}
		/// <summary>
		/// True as soon as the node exists, even with empty text; value is null when the node is
		/// absent or the settings file could not be loaded, and each caller adds its own empty-text
		/// check.
		/// </summary>
		public bool GetSettingKey(string xPath, out string value)
		{
			bool result = false;
			value = null;

			if (XmlSetting != null)
			{
				XmlNode selectedNode = XmlSetting.DocumentElement.SelectSingleNode(xPath);

				if (selectedNode != null)
				{
					value = selectedNode.InnerText;
					result = true;
				}
			}

			return result;
		}
		public void SetUpdateURL(string updateURL)
		{
			string xPath = "/" + _productTitle + "/Licensing/UpdateURL";
			SetSettingNodeValue(xPath, updateURL);
		}

		public void SetVersion(string version)
		{
			// SelectSingleNode returns the first match, so only the first Update under
			// UpdateHistory is read or written.
			string xPath = "/" + _productTitle + "/UpdateHistory/Update/Version";
			SetSettingNodeValue(xPath, version);
		}

		public void SetBuildNum(string buildNum)
		{
			string xPath = "/" + _productTitle + "/UpdateHistory/Update/BuildNumber";
			SetSettingNodeValue(xPath, buildNum);
		}

		public void SetDate(string date)
		{
			string xPath = "/" + _productTitle + "/UpdateHistory/Update/Date";
			SetSettingNodeValue(xPath, date);
		}

		public void SetDescription(string description)
		{
			string xPath = "/" + _productTitle + "/UpdateHistory/Update/Description";
			SetSettingNodeValue(xPath, description);
		}

		public void SetClientName(string clientname)
		{
			string xPath = "/" + _productTitle + "/Licensing/ClientName";
			SetSettingNodeValue(xPath, clientname);
		}

		public bool GetVersion(out string version)
		{
			string xPath = "/" + _productTitle + "/UpdateHistory/Update/Version";
			return GetSettingKey(xPath, out version) && !string.IsNullOrEmpty(version);
		}

		public bool GetBuildNum(out string buildNum)
		{
			string xPath = "/" + _productTitle + "/UpdateHistory/Update/BuildNumber";
			return GetSettingKey(xPath, out buildNum) && !string.IsNullOrEmpty(buildNum);
		}

		public bool GetDate(out string date)
		{
			string xPath = "/" + _productTitle + "/UpdateHistory/Update/Date";
			return GetSettingKey(xPath, out date) && !string.IsNullOrEmpty(date);
		}

		public bool GetDescription(out string description)
		{
			string xPath = "/" + _productTitle + "/UpdateHistory/Update/Description";
			return GetSettingKey(xPath, out description) && !string.IsNullOrEmpty(description);
		}

		public bool GetUpdateURL(out string value)
		{
			string xPath = "/" + _productTitle + "/Licensing/UpdateURL";
			bool result = GetSettingKey(xPath, out value);
			if (result && string.IsNullOrEmpty(value))
			{
				result = false;
			}
			return result;
		}

		public bool GetAutomaticUpdate(out string value)
		{
			string xPath = "/" + _productTitle + "/Licensing/AutomaticUpdate";
			return GetSettingKey(xPath, out value) && !string.IsNullOrEmpty(value);
		}
		public bool GetScreenReaderMode(out string value)
		{
			string xPath = "/" + _productTitle + "/Licensing/ScreenReaderMode";
			return GetSettingKey(xPath, out value) && !string.IsNullOrEmpty(value);
		}
		public bool GetUpdateTOC(out string value)
		{
			string xPath = "/" + _productTitle + "/Licensing/UpdateTOC";
			return GetSettingKey(xPath, out value) && !string.IsNullOrEmpty(value);
		}
		public bool GetColorCOntrastCheck(out string value)
		{
			string xPath = "/" + _productTitle + "/Licensing/EnableColorContrast";
			return GetSettingKey(xPath, out value) && !string.IsNullOrEmpty(value);
		}

		public bool GetKeepTrying(out string value)
		{
			string xPath = "/" + _productTitle + "/Licensing/KeepTrying";
			return GetSettingKey(xPath, out value) && !string.IsNullOrEmpty(value);
		}

		public bool GetShowOrderWarning(out string value)
		{
			string xPath = "/" + _productTitle + "/Licensing/ShowOrderWarning";
			return GetSettingKey(xPath, out value) && !string.IsNullOrEmpty(value);
		}

		public bool GetOrderPriority(out string value)
		{
			string xPath = "/" + _productTitle + "/Licensing/OrderPriority";
			return GetSettingKey(xPath, out value) && !string.IsNullOrEmpty(value);
		}

		public bool GetGenerateTagsUsing(out string value)
		{
			string xPath = "/" + _productTitle + "/Licensing/GenerateTagsUsing";
			return GetSettingKey(xPath, out value) && !string.IsNullOrEmpty(value);
		}

		public bool GetClientName(out string value)
		{
			string xPath = "/" + _productTitle + "/Licensing/ClientName";
			return GetSettingKey(xPath, out value) && !string.IsNullOrEmpty(value);
		}
		/// <summary>
		/// Overwrites an existing node, or creates only the last path step under an existing
		/// parent, then saves to this instance's FileName; nothing happens when the settings file
		/// is unavailable.
		/// </summary>
		private void SetSettingNodeValue(string xPath, string value)
		{
			if (XmlSetting != null)
			{
				XmlNode selectedNode = XmlSetting.DocumentElement.SelectSingleNode(xPath);

				if (selectedNode != null)
				{
					selectedNode.InnerText = value;
					// Save(string) shows an error and returns when writing is denied, but the
					// in-memory change is kept either way.
					XmlSetting.Save(FileName);
					return;
				}

				// Example: "//Licensing/Key" splits into "", "", "Licensing", "Key"; removing
				// "/Key" leaves "//Licensing" as the parent path. Intermediate elements are never
				// created, so a missing parent reaches EnsureExist as null and throws
				// NullReferenceException.
				string[] fieldParts = xPath.Split('/');
				if (fieldParts != null && fieldParts.Length > 0)
				{
					string lastPart = fieldParts[fieldParts.Length - 1];
					string parentNodePath = xPath.Remove(xPath.Length - lastPart.Length - 1);
					XmlNode parentNode = XmlSetting.DocumentElement.SelectSingleNode(parentNodePath);
					XmlNode childNode = XmlSetting.EnsureExist(parentNode, lastPart, value);
					if (childNode != null)
					{
						XmlSetting.Save(FileName);
					}
				}
			}
		}
	}
}
