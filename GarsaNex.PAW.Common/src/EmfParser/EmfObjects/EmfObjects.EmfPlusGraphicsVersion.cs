/*
 * Reads one 32-bit value and splits it with GetBits3 into a signature field, which must equal a
 * fixed constant or parsing stops with an exception, and a graphics-version field stored as an
 * enum.
 */
using System;

using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.EmfParser.EmfRecords;


namespace GarsaNex.PAW.EmfParser.EmfObjects
{
	#region EmfPlusGraphicsVersion

	/// <summary>
	/// 2.2.1.14 EmfPlusGraphicsVersion Object
	/// </summary>
	internal class EmfPlusGraphicsVersion :EmBaseObject
	{
		#region Constructor
		public EmfPlusGraphicsVersion(EMFXmlWriter parent, string name)
			: base(parent, name)
		{
			int version = GetInt32();

			int metafileSignature = EMFXmlWriter.GetBits3(version, 12, 20);

			if (metafileSignature != 0xDBC01)
				throw new Exception("Invalid Metafile Signature, Data parsing error");
			this["MetafileSignature"] = metafileSignature;

			AddEnumAttribute("GraphicsVersion", (enGraphicsVersion)EMFXmlWriter.GetBits3(version, 0, 12));
		}
		#endregion
	}
	#endregion
}
