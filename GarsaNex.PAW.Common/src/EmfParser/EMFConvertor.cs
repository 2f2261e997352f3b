using System;
using System.Drawing.Imaging;
using System.Xml;
using iTextSharp.text.pdf;
using GarsaNex.PAW.Common;

namespace GarsaNex.PAW.EmfParser
{
	/// <summary>
	/// Draws a metafile embedded in a page (EMF+ metafile image, placeable WMF) into a PdfTemplate
	/// of the page's writer, which the record then places like an image. It is a root writer like
	/// EMF2PDFConvertor but owns its graphic state and draws into the template.
	/// </summary>
	public class EMFConvertor : EMFTemplateWriter
	{
		private readonly PdfOptimizedWriter m_writer;
		private readonly float m_hRes, m_vRes;
		private readonly float m_width, m_height;
		private EMFParser m_parser;
		private GraphicStateObject m_gs;
		private bool m_skipped, m_error;
		private string m_wmfPages = "";

		public EMFConvertor(PdfOptimizedWriter writer, XmlNode node, float hRes, float vRes)
		{
			m_writer = writer;
			m_xNode = node;
			m_hRes = hRes;
			m_vRes = vRes;
		}

		/// <summary>
		/// Placeable WMF: units per inch and the extent of the picture in those units.
		/// </summary>
		public EMFConvertor(PdfOptimizedWriter writer, XmlNode node, int inchX, int inchY, int width, int height)
			: this(writer, node, inchX, inchY)
		{
			m_width = width * 72f / inchX;
			m_height = height * 72f / inchY;
		}

		public override float PPI { get { return 72f; } }
		public override EMFRecordData EMFRecordData { get { return m_parser == null ? null : m_parser.RecordData; } }
		public override EMFParser Parser { get { return m_parser; } }
		public override PdfOptimizedWriter OW { get { return m_writer; } }
		public override AccessiblePDFDoc PDF { get { return PdfOptimizedWriter.CurrentDocument; } }
		public override GraphicStateObject GSObject { get { return m_gs; } }
		public override ProgressDialog ProgressDialog { get { return PDF.ProgressDialog; } }
		public override bool SubEMFProcessing { get { return false; } }
		public override float RectanglePositionX { get { return 0; } }
		public override float RectanglePositionY { get { return 0; } }
		public override bool SkippedRecords { get { return m_skipped; } set { m_skipped = value; } }
		public override bool Error { get { return m_error; } set { m_error = value; } }
		public override string WMFPages { get { return m_wmfPages; } set { m_wmfPages += (m_wmfPages.Length > 0 ? "," : "") + value; } }

		/// <summary>
		/// The template the metafile was drawn into.
		/// </summary>
		public new PdfTemplate CB { get { return m_template; } }

		/// <summary>
		/// Converts the metafile. sizeFromHeader takes the template size from the metafile's
		/// bounds at the resolution given to the constructor; otherwise the placeable extent is
		/// used. The records are read from emfBytes when given (needed where GDI+ cannot
		/// enumerate a metafile), else enumerated from the Metafile.
		/// </summary>
		public void ProcessEMF(Metafile mf, bool sizeFromHeader, byte[] emfBytes = null)
		{
			float w = m_width, h = m_height;
			if (sizeFromHeader && mf != null)
			{
				MetafileHeader header = mf.GetMetafileHeader();
				w = header.Bounds.Width * 72f / (m_hRes > 0 ? m_hRes : header.DpiX);
				h = header.Bounds.Height * 72f / (m_vRes > 0 ? m_vRes : header.DpiY);
			}
			else if (sizeFromHeader)
			{
				// EMR_HEADER: inclusive bounds in device pixels, device size in pixels and in mm.
				float dpiX = m_hRes > 0 ? m_hRes : BitConverter.ToInt32(emfBytes, 72) * 25.4f / BitConverter.ToInt32(emfBytes, 80);
				float dpiY = m_vRes > 0 ? m_vRes : BitConverter.ToInt32(emfBytes, 76) * 25.4f / BitConverter.ToInt32(emfBytes, 84);
				w = (BitConverter.ToInt32(emfBytes, 16) - BitConverter.ToInt32(emfBytes, 8) + 1) * 72f / dpiX;
				h = (BitConverter.ToInt32(emfBytes, 20) - BitConverter.ToInt32(emfBytes, 12) + 1) * 72f / dpiY;
			}
			m_template = m_writer.DirectContent.CreateTemplate(Math.Max(w, 1), Math.Max(h, 1));
			m_gs = new GraphicStateObject(this);
			m_parser = new EMFParser(this, m_xNode);
			// The document's graphic state is this metafile's while its records are drawn.
			GraphicStateObject pageState = PDF.GSObject;
			PDF.GSObject = m_gs;
			try
			{
				if (emfBytes != null)
					m_parser.ProcessMetaFile(emfBytes);
				else
					m_parser.ProcessMetaFile(mf);
				m_gs.FinilaizePage();
			}
			finally
			{
				PDF.GSObject = pageState;
			}
		}
	}

	/// <summary>
	/// Root writer whose records draw into a template (EMFConvertor shows it typed).
	/// </summary>
	public abstract class EMFTemplateWriter : EMFXmlWriter
	{
		protected PdfTemplate m_template;

		public override PdfContentByte CB
		{
			get { return m_template; }
			set { m_template = (PdfTemplate)value; }
		}
	}
}
