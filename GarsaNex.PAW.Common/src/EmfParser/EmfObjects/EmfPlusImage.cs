using System;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace GarsaNex.PAW.EmfParser.EmfObjects
{
	/// <summary>
	/// MS-EMF+ 2.2.1.4 EmfPlusImage: graphics version, type, then an EmfPlusBitmap or an
	/// EmfPlusMetafile, stored under "Bitmap" or "Metafile".
	/// </summary>
	public class EmfPlusImage : EmBaseObject
	{
		public EmfPlusImage(EMFXmlWriter parent, string name) : base(parent, name)
		{
			this["Version"] = new EmfPlusGraphicsVersion(this, "Version");
			enImageDataType type = (enImageDataType)GetInt32();
			AddEnumAttribute("Type", type);
			if (type == enImageDataType.ImageDataTypeBitmap)
				this["Bitmap"] = new EmfPlusBitmap(this, "Bitmap");
			else if (type == enImageDataType.ImageDataTypeMetafile)
				this["Metafile"] = new EmfPlusMetafile(this, "Metafile");
		}

		/// <summary>
		/// The image as a form XObject: a metafile is converted, a bitmap is clipped to bbox.
		/// </summary>
		public PdfTemplate GetImageTemplate(Rectangle bbox)
		{
			if (this["Metafile"] != null)
				return (this["Metafile"] as EmfPlusMetafile).GetImageTemplate();
			if (this["Bitmap"] != null)
				return (this["Bitmap"] as EmfPlusBitmap).GetImageTemplate(bbox);
			return null;
		}

		public Image GetPDFImage(Rectangle bbox)
		{
			EmfPlusBitmap bmp = this["Bitmap"] as EmfPlusBitmap;
			return bmp == null ? null : bmp.GetPDFImage(bbox);
		}
	}

	/// <summary>
	/// MS-EMF+ 2.2.1.5 EmfPlusImageAttributes: wrap mode and clamp colour. They only govern the
	/// area outside the source rectangle when an image is tiled, which the drawing records here do
	/// not do, so nothing is written to the page for them.
	/// </summary>
	public class EmfPlusImageAttribute : EmBaseObject
	{
		public EmfPlusImageAttribute(EMFXmlWriter parent, string name) : base(parent, name)
		{
			this["Version"] = new EmfPlusGraphicsVersion(this, "Version");
			GetInt32(); // Reserved1
			AddEnumAttribute("WrapMode", (enWrapMode)GetInt32());
			this["ClampColor"] = new EmfPlusARGB(this, "ClampColor");
			AddEnumAttribute("ObjectClamp", (enObjectClamp)GetInt32());
			GetInt32(); // Reserved2
		}

		public void WriteImageAttributesToPDF()
		{
		}
	}

	/// <summary>
	/// MS-EMF+ 2.2.2.20 EmfPlusHatchBrushData: hatch style, fore and back colour. Select paints
	/// the back colour and strokes the hatch lines in the fore colour into a pattern cell.
	/// </summary>
	public class EmfPlusHatchBrushData : EmBaseObject
	{
		public EmfPlusHatchBrushData(EMFXmlWriter parent, string name) : base(parent, name)
		{
			AddEnumAttribute("HatchStyle", (enHatchStyle)GetInt32());
			this["ForeColor"] = new EmfPlusARGB(this, "ForeColor");
			this["BackColor"] = new EmfPlusARGB(this, "BackColor");
		}

		public override void Select()
		{
			EmfPlusARGB fore = this["ForeColor"] as EmfPlusARGB;
			EmfPlusARGB back = this["BackColor"] as EmfPlusARGB;
			PdfPatternPainter p = OW.DirectContent.CreatePattern(8, 8);
			if (back.Alpha != 0)
			{
				p.SetRgbColorFill(back.Red, back.Green, back.Blue);
				p.Rectangle(0, 0, 8, 8);
				p.Fill();
			}
			p.SetRgbColorStroke(fore.Red, fore.Green, fore.Blue);
			p.SetLineWidth(1);
			int style = GetInt32Attribute("HatchStyleID");
			// Horizontal 0, vertical 1, forward diagonal 2, backward diagonal 3, cross 4,
			// diagonal cross 5; the other styles are drawn as a cross.
			bool h = style == 0 || style == 4 || style > 5, v = style == 1 || style == 4 || style > 5;
			bool fd = style == 2 || style == 5, bd = style == 3 || style == 5;
			if (h) { p.MoveTo(0, 4); p.LineTo(8, 4); }
			if (v) { p.MoveTo(4, 0); p.LineTo(4, 8); }
			if (fd) { p.MoveTo(0, 8); p.LineTo(8, 0); }
			if (bd) { p.MoveTo(0, 0); p.LineTo(8, 8); }
			p.Stroke();
			if (CB != OW.DirectContent)
				CB.SetPatternFill(p);
			else
				OW.SetPatternFill(p);
		}
	}

	/// <summary>
	/// MS-EMF+ 2.2.2.23 EmfPlusLanguageIdentifier: a LANGID, primary language in the low 10 bits
	/// and sublanguage in the next 6, stored in 32 bits.
	/// </summary>
	public class EmfPlusLanguageIdentifier : EmBaseObject
	{
		public EmfPlusLanguageIdentifier(EMFXmlWriter parent, string name) : base(parent, name)
		{
			int value = GetInt32();
			this["Value"] = value;
			this["PrimaryLanguageId"] = GetBits3(value, 0, 10);
			this["SubLanguageId"] = GetBits3(value, 10, 6);
			this["Language"] = (enLanguageIdentifiers)(value & 0xFFFF);
		}
	}
}
