/*
 * Parses a placeable metafile header, decodes the rest of the data as a Metafile, and can render
 * it through EMFConvertor into a PDF template. GetImageTemplate needs the metafile, so it must run
 * before ReleaseGdiResources disposes it.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
	using iTextSharp.text;
	using iTextSharp.text.pdf;
	using System.IO;
	using System.Drawing;
	using System.Drawing.Imaging;
	
	/// <summary>
	/// Summary description for WmfPlaceable.
	/// </summary>
	public class WmfPlaceable : EmBaseObject
	{		
		private int left;
		private int top;
		private int right;
		private int bottom;
		private int inch;
		private Metafile metafile;
		public override int Inch
		{
			get
			{
				return inch;
			}
		}
		public WmfPlaceable( EMFXmlWriter parent, string name) : base( parent, name)
		{	
			try
			{
				// Registration failures are ignored, so parsing goes on.
				PDF.AllWmfPlaceables.Add(this);
			}
			catch
			{
			}
			WMFPages = PDF.CurrentPageNumber.ToString();
			this["Key"] = GetInt32();
			this["Hmf"] = GetInt16();
			left = GetInt16();
			top = GetInt16();
			right = GetInt16();
			bottom = GetInt16();
			this["Left"]=left;
			this["Top"]=top;
			this["Right"]=right;
			this["Bottom"]=bottom;
			inch = GetInt16();
			this["Inch"]=inch;
			this["Reserved"] = GetInt32();
			this["Checksum"] = GetInt16();
			// Two more bytes are skipped so the stream starts at the metafile data that follows
			// the header.
			this.Position +=2;
			MemoryStream MA = new MemoryStream(DataArray , this.Position,DataArray.Length - this.Position);
			metafile = (Metafile)System.Drawing.Image.FromStream(MA);
			this["META"] = metafile;
		}
		public void ReleaseGdiResources()
		{
			try
			{
				metafile?.Dispose();
			}
			catch
			{
			}
		}
		public iTextSharp.text.pdf.PdfTemplate  GetImageTemplate()
		{
			// Inch is passed for both axes, and the size comes from the header bounds; for
			// example, Left 0 and Right 8500 give a width of 8500.
			EMFConvertor G = new EMFConvertor(PDF.writer,this.m_xNode,this.inch,this.inch,this.right-this.left,this.bottom-this.top);              
			G.ProcessEMF(metafile,false);                              
			return G.CB;
		}        
	}
}
