/*
 * Reads and writes named values under one HKEY_LOCAL_MACHINE key, and builds working-file paths
 * from the stored WorkingFolder.
 */
using System;
using Microsoft.Win32;

namespace GarsaNex.PAW.Common
{
	public class RegistryUtility
	{
		public const string APPLICATION_REG_KEY =@"Software\GarsaNex\PAW";

		public static  string GetValue(string name)
		{
			try
			{
				RegistryKey oKey = Registry.LocalMachine.OpenSubKey(APPLICATION_REG_KEY);
				if(oKey == null)
				{
					oKey = Registry.LocalMachine.OpenSubKey(APPLICATION_REG_KEY);
				}
				if(oKey != null)
				{
					// A missing value makes ToString throw, and the catch turns that into null.
					return oKey.GetValue(name).ToString();	
				}
				else
				{
					return string.Empty;
				}
			}
			catch(Exception ex)
			{
				// Only AccessViolationException is logged; every other exception returns null
				// without logging.
				if(ex is System.AccessViolationException)
					ErrorLogger.LogException(ex);
				return null;
			}
		}

		public static bool SetValue(string name,object value)
		{
			try
			{
				RegistryKey oKey = Registry.LocalMachine.OpenSubKey(APPLICATION_REG_KEY,true);
				
				if(oKey == null)
				{
					oKey = Registry.LocalMachine.OpenSubKey(APPLICATION_REG_KEY);
				}
				// Any exception in this block, including one from the write, returns false.
				oKey.SetValue(name,value);
			}
			catch(Exception ex)
			{
				if(ex is System.AccessViolationException)
					ErrorLogger.LogException(ex);
				return false;
			}

			return true;
		}

		public static string GetWorkingFilename(string filename)
		{
			// For example, C:\docs/a.pdf becomes C--docs-a.pdf, which is then placed under
			// WorkingFolder. If that value is null or empty, the result starts with a bare
			// backslash.
			string workingFilename = filename.Replace('\\','-');
			workingFilename = workingFilename.Replace('/','-');
			workingFilename = workingFilename.Replace(':','-');

			workingFilename = RegistryUtility.GetValue("WorkingFolder") + "\\" + workingFilename; 

			return workingFilename;
		}
	}
}
