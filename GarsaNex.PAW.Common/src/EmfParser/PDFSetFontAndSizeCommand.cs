/*
 * Text command that records a font and a point size. The getters expose both without changing
 * them, and Execute applies them together through a single SetFontAndSize call.
 */
using iTextSharp.text.pdf;

namespace GarsaNex.PAW.EmfParser
{
	internal class PDFSetFontAndSizeCommand : PDFTextCommand
	{
		private BaseFont m_bf;
		private float m_fSize;
		
		public BaseFont Font
		{
			get
			{
				return m_bf;
			}
		}

		public float FontSize
		{
			get
			{
				return m_fSize;
			}
		}

		public PDFSetFontAndSizeCommand(BaseFont bf, float size)
		{
			this.m_bf = bf;
			this.m_fSize = size;
		}

		public override void Execute()
		{
			writer.GraphicsContent.SetFontAndSize(m_bf, m_fSize);
		}
	}
}
