/*
 * Replays a shading-pattern fill: Execute sets the stored PdfShadingPattern as the current fill
 * through SetShadingFill.
 */
using iTextSharp.text.pdf;

namespace GarsaNex.PAW.EmfParser
{
	internal class PDFSetShadingFillCommand : PDFCommand
	{
		public PdfShadingPattern m_psp;
		public PDFSetShadingFillCommand(PdfShadingPattern psp)
		{
			m_psp = psp;
		}

		public override void Execute()
		{
			writer.GraphicsContent.SetShadingFill(m_psp);
		}
	}
}
