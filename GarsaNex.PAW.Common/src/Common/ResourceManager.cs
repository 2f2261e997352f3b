using System;
using System.Reflection;
using System.Resources;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Linq;

namespace GarsaNex.PAW.Common
{
	/// <summary>
	/// This class forms a wrapper around the .NET ResourceManager class 
	/// and provides useful additional properties
	/// </summary>
	public class ResourceManager
	{
		public static string ApplicationName;
		public static string ApplicationVersion;		
        public static string ApplicationShortName; 

        public static string DefaultCulture = "en-US";

		private static System.Resources.ResourceManager rm;
		private static System.Globalization.CultureInfo ci;

	

        /// <summary>
        /// Runs once before the first member is used. rm and ci are set before the GetString calls
        /// below because GetString reads both.
        /// </summary>
        static ResourceManager ()
		{
			
            rm = new System.Resources.ResourceManager("GarsaNex.PAW.Common.Resources.Strings",Assembly.GetExecutingAssembly());
			ci = new System.Globalization.CultureInfo(DefaultCulture);
			ApplicationName = GetString("APPLICATION_NAME");
			ApplicationShortName = GetString("APPLICATION_SHORT_NAME");

            // The settings file is read from CommonApplicationData\GarsaNex\PAW\settings.xml. The
            // backslash check avoids a doubled or missing separator.
            string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            if (!path.EndsWith("\\"))
                path += "\\";

            path += "GarsaNex\\PAW\\";

            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(path + "settings.xml");
                string updatePath = "/PAW/UpdateHistory/Update";
                XmlNodeList updates = doc.DocumentElement.SelectNodes(updatePath);

                // Only a BuildNumber strictly above the current highest wins. On a tie the earlier
                // Update is kept. If nothing wins, the result is ".0".
                int highest = 0;
                string winner = "";

                foreach (XmlNode update in updates)
                {
                    int updatenbr = 0;
                    string version = "0.0.0";
                    bool haveUpdate = false;

                    // BuildNumber and Version may appear in either order inside an Update, because
                    // both are read before comparing.
                    foreach (XmlNode bldchld in update.ChildNodes)
                    {
                        if (bldchld.Name.Equals("BuildNumber"))
                        {
                            // Non-numeric text throws here and ends in the catch below.
                            updatenbr = Int32.Parse(bldchld.InnerText);
                            if (updatenbr > highest)
                                haveUpdate = true;
                        }
                        else if (bldchld.Name.Equals("Version"))
                        {
                            version = bldchld.InnerText;
                        }
                    }

                    if (haveUpdate)
                    {
                        winner = version;
                        highest = updatenbr;
                    }
                }
                ApplicationVersion = winner + "." + highest.ToString();
            }
            catch (Exception exc)
            {
                // A missing file, missing document element or bad build number all leave the
                // version as "ERROR".
                ApplicationVersion = "ERROR";
                ErrorLogger.LogException(exc);
            }

		}

		/// <summary>
		/// Converts the string from its resource name to a localized string
		/// based on the current language
		/// </summary>
		/// <param name="stringId"></param>
		/// <returns></returns>
		public static string GetString(string stringId)
		{
			// A null or blank id yields null, not the id.
			if (stringId == null || stringId.Trim().Length == 0)
				return null;

			try
			{
				//kind of a hack, but move this here to prevent recursion
				if (stringId.Equals("APPLICATION_VERSION"))
				{  
					return ApplicationVersion;
				}

				// An id absent from the resources ends up in the catch below and comes back
				// unchanged.
				string val = rm.GetString(stringId, ci);

				// replace "{*"  and "*}" tokens with the localized value for their contents
				int startTokenIndex =  val.IndexOf("{*");
				int endTokenIndex = val.IndexOf("*}");
                // "{*ID*}" is replaced by the localized value of ID, e.g. "About
                // {*APPLICATION_NAME*}". Lookup recurses into GetString, so token references must
                // not form a cycle.
                while (startTokenIndex >= 0 && endTokenIndex >= 0 && endTokenIndex > startTokenIndex)
				{
					String tmpTokenID = val.Substring(startTokenIndex + 2, endTokenIndex - startTokenIndex - 2);

					//kind of a hack, but move this here to prevent recursion
					if (tmpTokenID.Equals("APPLICATION_VERSION")) 
					{  
						tmpTokenID = ApplicationVersion;
					} 
					else
					{  
						tmpTokenID = GetString(tmpTokenID);
					} 

					// A token whose contents resolve to null, such as "{**}", is left in the text.
					if (tmpTokenID != null)
					{
						val =  val.Substring(0, startTokenIndex) + tmpTokenID + val.Substring(endTokenIndex + 2);
					}
					// Scanning resumes just after the last start, so any "{*" inside inserted text
					// is also expanded.
					startTokenIndex = val.IndexOf("{*", startTokenIndex + 1);

					if (startTokenIndex >= 0)
						endTokenIndex = val.IndexOf("*}", endTokenIndex + 1);
				}

				return val;
			}
			catch(Exception exc)
			{
                ErrorLogger.LogException(exc);
				// Returning the id shows the key in the UI instead of nothing.
				return stringId;
			}
		}

		/// <summary>
		/// Converts the string from its resource name to a localized string
		/// based on the current language and inserts the message parameters.
		/// </summary>
		/// <param name="stringId"></param>
		/// <param name="msgParms"></param>
		/// <returns></returns>
		public static string GetString(string stringId, params string[] msgParms)
		{
			// "{0}", "{1}" and so on are replaced by position, e.g. "Saved {0} of {1}" with
			// ["3","5"] gives "Saved 3 of 5". msgParms must not be null.
			string val = GetString(stringId);

			if (stringId == null || stringId.Trim().Length == 0)
				return null;

			int msgParmCount = msgParms.Length;
			for (int i = 0; i < msgParmCount; i++)
			{
				val = val.Replace("{" + (i).ToString() + "}", msgParms[i]);
			}

			return val;
		}

		/// <summary>
		/// Sets the current culture based on string that is the same as what is passed to the 
		/// CultureInfo constructor.
		/// </summary>
		/// <param name="name"></param>
		public static void SetCulture(string name)
		{
			try
			{
				// An unknown culture name is logged and falls back to DefaultCulture.
				ci = new System.Globalization.CultureInfo(name);
			}
			catch (Exception exc)
			{
                ErrorLogger.LogException(exc);
				ci = new System.Globalization.CultureInfo(DefaultCulture);
			}
		}

        /// <summary>
        /// Loads the specified resource from inside one of the assemblies loaded in the current domain
        /// </summary>
        /// <param name="resourceName"></param>
        /// <returns></returns>
        public static Stream GetResource(string resourceName)
        {
            // The first loaded assembly with an exactly matching manifest name wins. Returns null
            // when none matches. The caller owns and disposes the stream. Dynamic assemblies hold
            // no manifest resources (asking them throws).
            Stream rcs = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                .SelectMany(a => a.GetManifestResourceNames(), (a, b) => new { Assembly = a, Resource = b })
                .Where(a => a.Resource == resourceName)
                .Select(a => a.Assembly.GetManifestResourceStream(a.Resource))
                .FirstOrDefault();

            return rcs;
        }


    }
}
