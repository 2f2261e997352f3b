/*
 * Parses a focus-scale record as a 32-bit count followed by two floats, storing each as an
 * attribute; FocusScalePoint rebuilds a PointF from the stored X and Y and leaves the count
 * unused.
 */
using System;

using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.EmfParser.EmfRecords;

using System.Drawing;

namespace GarsaNex.PAW.EmfParser.EmfObjects
{
	#region EmfPlusFocusScaleData

	/// <summary>
	/// 2.2.1.12 EmfPlusFocusScaleData Object
	/// </summary>
	internal class EmfPlusFocusScaleData : EmBaseObject
	{
		#region Properties

		public PointF FocusScalePoint
		{
			get { return new PointF(GetFloatAttribute("FocusScaleX"), GetFloatAttribute("FocusScaleY")); }
		}
		#endregion

		#region Constructor
		public EmfPlusFocusScaleData(EMFXmlWriter parent, string name)
			: base(parent, name)
		{
			this["FocusScaleCount"] = GetInt32();
			this["FocusScaleX"] = GetFloat();
			this["FocusScaleY"] = GetFloat();
		}
		#endregion
	}
	#endregion
}
