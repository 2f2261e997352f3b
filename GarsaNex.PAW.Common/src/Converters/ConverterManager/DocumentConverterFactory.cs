/*
 * Finds the converter object for an Office application by loading converter assemblies from the
 * application folder and caching the first match in a static field. GetConverter tries the
 * PowerPoint assembly first and then the Word one. In each, it creates every type that carries
 * exactly one ConverterAttribute and keeps the first one whose IsSupportedApplication accepts the
 * app. LoadConverter and GetOfficeApplicationType both go through that cache, so whichever is
 * called first fixes the converter for all later calls.
 */
using System;
using System.Reflection;

using GarsaNex.PAW.Common;
using static GarsaNex.PAW.Common.Globals;

namespace GarsaNex.PAW.Converters.ConverterManager
{
	/// <summary>
	/// Class that abstracts loading of the converter from the calling code.
	/// </summary>
	public class DocumentConverterFactory
	{
		/// <summary>
		/// The registry AppFolder value is joined directly to the file name, so it must already end
		/// with a path separator.
		/// </summary>
		private static string WordConverterAssembly = RegistryUtility.GetValue("AppFolder")+@"GarsaNex.PAW.Converters.Word.dll";
		private static string PowrPointConverterAssembly = RegistryUtility.GetValue("AppFolder")+@"GarsaNex.PAW.Converters.PowerPoint.dll";
		/// <summary>
		/// Cached across calls; once set, GetConverter returns it without checking the app argument
		/// again.
		/// </summary>
		private static IDocumentConverter documentConverter = null;

		public static IDocumentConverter LoadConverter(object app)
		{
			IDocumentConverter converter = GetConverter(app);
			if (converter != null)
			{
				converter.OfficeApplicationObject = app;

				// The converter stays cached even when no window is found; only this call returns
				// null.
				if (converter.ActiveOfficeWindow == null)
				{
					converter = null;
				}
			}
			return converter;					
		}

		public static enOfficeAppType GetOfficeApplicationType(object app)
		{
			IDocumentConverter converter = GetConverter(app);
			if(converter != null)
			{
				return converter.SupportedApp;
			}

			return enOfficeAppType.UNKNOWN;
		}

		private static IDocumentConverter GetConverter(object app)
		{
			// A null here means no earlier search succeeded, so a failed search is retried on the
			// next call.
			if (documentConverter != null)
				return documentConverter;

			try
			{
				Assembly converterAssembly =Assembly.LoadFrom(PowrPointConverterAssembly);
				if(converterAssembly!=null)
				{
					foreach (Type type in GarsaNex.PAW.Common.VerifierContainer.VerifierParent.LoadableTypes(converterAssembly))
					{
						if (type.GetCustomAttributes( typeof( ConverterAttribute ), true ).Length == 1 )
						{
							IDocumentConverter converter = Activator.CreateInstance( type ) as IDocumentConverter;
							if( converter!=null && converter.IsSupportedApplication(app) )
							{
								documentConverter = converter;
								return documentConverter;
							}
						}
					}
				}
			}
			catch(Exception e)
			{
				ErrorLogger.LogMessage(e.Message);			
			}

			try
			{
				Assembly converterAssembly = Assembly.LoadFrom( WordConverterAssembly );
				if(converterAssembly!=null)
				{
					foreach (Type type in GarsaNex.PAW.Common.VerifierContainer.VerifierParent.LoadableTypes(converterAssembly))
					{
						if (type.GetCustomAttributes( typeof( ConverterAttribute ), true ).Length == 1 )
						{
							IDocumentConverter converter = Activator.CreateInstance( type ) as IDocumentConverter;
							if( converter!=null && converter.IsSupportedApplication(app) )
							{
								documentConverter = converter;
								return documentConverter;
							}
						}
					}
				}
			}
			catch(Exception e)
			{
				ErrorLogger.LogMessage(e.Message);			
			}
			documentConverter = null;
			return documentConverter;
		}
	}
}
