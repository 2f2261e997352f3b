using System;
using System.IO;

using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.EmfParser.EmfRecords;


namespace GarsaNex.PAW.EmfParser.EmfObjects
{
	#region EmfPlusFillPath

	/// <summary>
	/// 2.2.1.10 EmfPlusFillPath Object
	/// </summary>
	internal class EmfPlusFillPath : EmBaseObject
	{
		#region Properties

		public EmfPlusPath Path
		{
			get
			{
				return this["FillPath"] as EmfPlusPath;
			}
		}

		#endregion

		#region Constructor
		public EmfPlusFillPath(EMFXmlWriter parent, string name)
			: base(parent, name)
		{
			int pathLength = GetInt32();  //Length of the rest of this object, in bytes
			this["FillLength"] = pathLength;

			// The end offset is taken before the nested path is parsed. Resetting Position
			// afterwards makes the stream continue at the declared length, whatever EmfPlusPath
			// consumed.
			int offset = Position + pathLength;

			this["FillPath"] = new EmfPlusPath(this, "FillPath");

			//For sure
			Position = offset;
		}
		#endregion
	}
	#endregion
}
