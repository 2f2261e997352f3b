namespace GarsaNex.PAW.EmfParser
{
	/// <summary>
	/// PDF command which adds a template to the pdf stream.
	/// </summary>
	internal class PDFAddTemplateCommand : PDFLinePaintingCommand
	{
		private iTextSharp.text.pdf.PdfTemplate m_template;
		private float m_a, m_b, m_c, m_d, m_e, m_f;
		
		/// <summary>
		/// Parameters a to f are the transform matrix passed unchanged to AddTemplate.
		/// </summary>
		public PDFAddTemplateCommand(iTextSharp.text.pdf.PdfTemplate template, float a, float b, float c, float d, float e, float f)
		{
			m_template = template;
			m_a = a;
			m_b = b;
			m_c = c;
			m_d = d;
			m_e = e;
			m_f = f;
		}

		public override void Execute()
		{
			writer.GraphicsContent.AddTemplate(m_template, m_a, m_b, m_c, m_d, m_e, m_f);
		}
	}
}
