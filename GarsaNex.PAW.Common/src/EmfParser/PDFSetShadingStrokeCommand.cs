/*
 * Replays a shading-pattern stroke: Execute sets the stored PdfShadingPattern as the paint for
 * later strokes through SetShadingStroke.
 */
using iTextSharp.text.pdf;

namespace GarsaNex.PAW.EmfParser
{
	internal class PDFSetShadingStrokeCommand : PDFCommand
	{
		public PdfShadingPattern m_shading;

		public PDFSetShadingStrokeCommand(PdfShadingPattern shading)
		{
			m_shading = shading;
		}

		public override void Execute()
		{
			writer.GraphicsContent.SetShadingStroke(m_shading);
		}
	}
}
