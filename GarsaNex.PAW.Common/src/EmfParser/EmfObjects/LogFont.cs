using System;
using iTextSharp.text.pdf;

namespace GarsaNex.PAW.EmfParser.EmfObjects
{
	/// <summary>
	/// MS-EMF 2.2.13 LogFont: height, width, escapement, orientation, weight, style bytes and a
	/// 32-character face name. Select makes it the PDF font of the following text.
	/// </summary>
	public class LogFont : EmBaseObject
	{
		private BaseFont m_BaseFont;
		private float m_FontSize;
		private float m_Scaling = 1f;

		public LogFont(EMFXmlWriter parent, string name) : base(parent, name)
		{
			this["Height"] = GetInt32();
			this["Width"] = GetInt32();
			this["Escapement"] = GetInt32();
			this["Orientation"] = GetInt32();
			this["Weight"] = GetInt32();
			this["Italic"] = GetByte();
			this["Underline"] = GetByte();
			this["StrikeOut"] = GetByte();
			AddEnumAttribute("CharSet", (enCharacterSet)GetByte());
			this["OutPrecision"] = GetByte();
			this["ClipPrecision"] = GetByte();
			this["Quality"] = GetByte();
			this["PitchAndFamily"] = GetByte();
			this["FaceName"] = GetUnicodeString(32);
			this["SoftBold"] = false;
			this["SoftItalic"] = false;
		}

		public BaseFont BaseFont { get { return m_BaseFont; } }

		/// <summary>Em height in PDF points.</summary>
		public float FontSize { get { return m_FontSize; } }

		/// <summary>Horizontal scaling factor (1 = the font's own width).</summary>
		public float Scaling { get { return m_Scaling; } }

		public override void Select()
		{
			SelectFont(CodePage);
		}

		public void SelectUnicode()
		{
			SelectFont("Identity-H");
		}

		private string CodePage
		{
			get
			{
				switch ((enCharacterSet)GetInt32Attribute("CharSetID"))
				{
					case enCharacterSet.EASTEUROPE_CHARSET: return "Cp1250";
					case enCharacterSet.RUSSIAN_CHARSET: return "Cp1251";
					case enCharacterSet.GREEK_CHARSET: return "Cp1253";
					case enCharacterSet.TURKISH_CHARSET: return "Cp1254";
					case enCharacterSet.HEBREW_CHARSET: return "Cp1255";
					case enCharacterSet.ARABIC_CHARSET: return "Cp1256";
					case enCharacterSet.BALTIC_CHARSET: return "Cp1257";
					case enCharacterSet.VIETNAMESE_CHARSET: return "Cp1258";
					default: return "Cp1252";
				}
			}
		}

		private void SelectFont(string codePage)
		{
			bool bold = GetInt32Attribute("Weight") >= 600;
			bool italic = GetInt32Attribute("Italic") != 0;
			bool regularOnly = false;
			m_BaseFont = GSObject.GetBaseFont(this["FaceName"].ToString(), bold, italic, codePage, ref regularOnly);
			this["SoftBold"] = bold && regularOnly;
			this["SoftItalic"] = italic && regularOnly;

			// Logical units to points through the window/viewport and device mapping, without the
			// world transform, which the text matrix carries.
			Matrix ctm = GSObject.CTM, dctm = GSObject.DCTM;
			float detCtm = Math.Abs(ctm[0] * ctm[3] - ctm[1] * ctm[2]);
			float detAll = Math.Abs(dctm[0] * dctm[3] - dctm[1] * dctm[2]);
			float unit = detCtm == 0 ? 1f : (float)Math.Sqrt(detAll / detCtm);
			m_FontSize = Math.Abs(GetInt32Attribute("Height")) * unit;

			int width = GetInt32Attribute("Width");
			m_Scaling = 1f;
			if (width != 0 && m_FontSize > 0)
			{
				const string sample = "abcdefghijklmnopqrstuvwxyz ";
				float avg = m_BaseFont.GetWidthPoint(sample, m_FontSize) / sample.Length;
				if (avg > 0)
					m_Scaling = Math.Abs(width) * unit / avg;
			}
			GSObject.CurrentFontOrientation = GetInt32Attribute("Escapement") / 10f;
			GSObject.SetFontAndSize(m_BaseFont, m_FontSize);
			// A metafile drawn into a template shows its text there.
			if (CB != OW.DirectContent)
				CB.SetFontAndSize(m_BaseFont, m_FontSize);
		}
	}

	/// <summary>
	/// MS-EMF 2.2.14 LogFontEx: a LogFont followed by full name, style and script names.
	/// </summary>
	public class LogFontEx : EmBaseObject
	{
		public LogFontEx(EMFXmlWriter parent, string name) : base(parent, name)
		{
			this["LogFont"] = new LogFont(this, "LogFont");
			this["FullName"] = GetUnicodeString(64);
			this["Style"] = GetUnicodeString(32);
			this["Script"] = GetUnicodeString(32);
		}
	}

	/// <summary>
	/// MS-EMF 2.2.15 LogFontExDv: a LogFontEx followed by a design vector.
	/// </summary>
	public class LogFontExDv : EmBaseObject
	{
		public LogFontExDv(EMFXmlWriter parent, string name) : base(parent, name)
		{
			this["LogFontEx"] = new LogFontEx(this, "LogFontEx");
			this["DesignVector"] = new DesignVector(this, "DesignVector");
		}
	}

	/// <summary>
	/// MS-EMF 2.2.12 LogBrushEx: brush style, colour and hatch. Select sets the fill colour.
	/// </summary>
	public class LogBrushEx : EmBaseObject
	{
		public const uint BS_SOLID = 0, BS_NULL = 1, BS_HATCHED = 2;

		public LogBrushEx(EMFXmlWriter parent, string name) : base(parent, name)
		{
			this["BrushStyle"] = GetUINT32();
			this["Color"] = new ColorRef(this, "Color");
			this["BrushHatch"] = GetUINT32();
		}

		public bool IsNull { get { return GetUINT32Attribute("BrushStyle") == BS_NULL; } }

		public override void Select()
		{
			ColorRef c = this["Color"] as ColorRef;
			switch (GetUINT32Attribute("BrushStyle"))
			{
				case BS_NULL:
					break;
				default:
					GSObject.SetRGBColorFill(c.R, c.G, c.B);
					break;
			}
		}
	}

	/// <summary>
	/// MS-EMF 2.2.17 LogPalette (version 0x0300, entry count, entries); the stock object is the
	/// default 20-colour palette and carries no entries.
	/// </summary>
	public class LogPalette : EmBaseObject
	{
		private readonly uint m_StockID;

		public LogPalette(EMFXmlWriter parent, string name) : base(parent, name)
		{
			this["Version"] = GetUINT16();
			int count = GetUINT16();
			this["NumberOfEntries"] = count;
			for (int i = 0; i < count; i++)
				this["Entry" + i] = new LogPaletteEntry(this, "Entry" + i);
		}

		public LogPalette(EMFXmlWriter parent, uint stockID) : base(parent)
		{
			m_StockID = stockID;
		}

		public uint StockID { get { return m_StockID; } }
	}

	/// <summary>
	/// MS-EMF 2.2.18 LogPaletteEntry: reserved byte, then blue, green and red.
	/// </summary>
	public class LogPaletteEntry : EmBaseObject
	{
		public LogPaletteEntry(EMFXmlWriter parent, string name) : base(parent, name)
		{
			this["Reserved"] = GetByte();
			this["Blue"] = GetByte();
			this["Green"] = GetByte();
			this["Red"] = GetByte();
		}
	}
}
