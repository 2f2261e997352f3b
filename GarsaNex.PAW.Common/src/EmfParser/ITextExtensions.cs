using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using iTextSharp.text.pdf;

namespace GarsaNex.PAW.EmfParser
{
	/// <summary>
	/// Calls the parser makes that the LGPL iTextSharp does not offer.
	/// </summary>
	public static class ITextExtensions
	{
		private static readonly ConditionalWeakTable<BaseFont, Dictionary<int, int>> s_glyphToChar =
			new ConditionalWeakTable<BaseFont, Dictionary<int, int>>();

		/// <summary>
		/// Ties an annotation (form widget) to the structure element as an OBJR kid, unless the
		/// element's kids already hold one for it.
		/// </summary>
		public static void addAnnotationRef(this PdfStructureElement elem, PdfAnnotation annot)
		{
			PdfIndirectReference annotRef = annot.IndirectReference;
			PdfObject kids = elem.Get(PdfName.K);
			PdfArray array = kids as PdfArray;
			if (array == null)
			{
				array = new PdfArray();
				if (kids != null)
					array.Add(kids);
			}
			foreach (PdfObject kid in array.ArrayList)
			{
				PdfDictionary d = kid as PdfDictionary;
				if (d != null && annotRef.Equals(d.Get(new PdfName("Obj"))))
					return;
			}
			PdfDictionary objr = new PdfDictionary(new PdfName("OBJR"));
			objr.Put(new PdfName("Obj"), annotRef);
			array.Add(objr);
			elem.Put(PdfName.K, array);
		}

		/// <summary>
		/// Maps glyph ids of the text font (the one last selected for text, a Unicode TrueType font) back
		/// to Unicode through its character map; ids it does not map stay as they are.
		/// </summary>
		public static int[] ConvertGlyphsToChars(this PdfContentByte cb, int[] glyphs)
		{
			BaseFont font = EMFXmlWriter.LastUsedFont?.BaseFont;
			if (font == null || font.FontType != BaseFont.FONT_TYPE_TTUNI)
				return glyphs;
			Dictionary<int, int> map = s_glyphToChar.GetValue(font, f =>
			{
				Dictionary<int, int> m = new Dictionary<int, int>();
				for (int c = 0x20; c < 0xFFFF; c++)
				{
					if (c >= 0xD800 && c <= 0xDFFF)
						continue;
					if (f.CharExists(c) && !m.ContainsKey(f.GetCidCode(c)))
						m[f.GetCidCode(c)] = c;
				}
				return m;
			});
			int[] chars = new int[glyphs.Length];
			for (int i = 0; i < glyphs.Length; i++)
			{
				int c;
				chars[i] = map.TryGetValue(glyphs[i], out c) ? c : glyphs[i];
			}
			return chars;
		}

		/// <summary>
		/// The picture encoded in the given format, for iText's Image.GetInstance(byte[]).
		/// </summary>
		public static byte[] ToEncodedBytes(this System.Drawing.Image img, ImageFormat format)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				img.Save(ms, format);
				return ms.ToArray();
			}
		}
	}
}
