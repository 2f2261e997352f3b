using iTextSharp.text.pdf;

namespace GarsaNex.PAW.EmfParser
{
	/// <summary>
	/// Replays a tiling-pattern fill: Execute makes the stored PdfPatternPainter the current fill
	/// pattern through SetPatternFill.
	/// </summary>
	internal class PDFSetPatternFillCommand : PDFCommand
	{
		public PdfPatternPainter m_p;

		public PDFSetPatternFillCommand(PdfPatternPainter p)
		{
			m_p = p;
		}

		public override void Execute()
		{
			writer.GraphicsContent.SetPatternFill(m_p);
		}
	}
}
