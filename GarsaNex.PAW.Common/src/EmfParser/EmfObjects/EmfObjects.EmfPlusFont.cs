/*
 * Parses a font object from the stream in field order: a version block, the em size, a size-unit
 * enum, style flags, a skipped reserved value, then a length-prefixed family name; the second
 * constructor only records a stock ID and reads nothing.
 */
using System;

using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.EmfParser.EmfRecords;


namespace GarsaNex.PAW.EmfParser.EmfObjects
{
	#region EmfPlusFont

	/// <summary>
	/// 2.2.1.13 EmfPlusFont Object
	/// </summary>
	public class EmfPlusFont : EmBaseObject
	{
		uint m_StockID;
		bool m_bStockobject;
		#region Consturctor
		public EmfPlusFont(EMFXmlWriter parent, string name)
			: base(parent, name)
		{
			this["Version"] = new EmfPlusGraphicsVersion(this, "Version");
			this["EmSize"] = GetFloat();
			AddEnumAttribute("SizeUnit", (EmfRecords.enUnitType)GetInt32());

			// Style names are appended in a fixed order, each but the last with a trailing space,
			// so Bold plus Italic gives "Bold Italic ".
			uint flag = GetUINT32();
			string val = "";
			if (IsContains(flag, enFontStyleFlags.FontStyleBold)) val += "Bold ";
			if (IsContains(flag, enFontStyleFlags.FontStyleItalic)) val += "Italic ";
			if (IsContains(flag, enFontStyleFlags.FontStyleStrikeout)) val += "Strikeout ";
			if (IsContains(flag, enFontStyleFlags.FontStyleUnderline)) val += "Underline";

			this["FontStyleFlagsID"] = flag;
			this["FontStyleFlags"] = val;

			GetInt32(); //Reserved

			int length = GetInt32();
			this["Length"] = length;
			this["FamilyName"] = GetUnicodeString(length);
		}

		public EmfPlusFont(EMFXmlWriter parent, uint stockID) : base(parent)
		{
			m_StockID = stockID;
			m_bStockobject = true;
		}
		#endregion
	}
	#endregion
}
