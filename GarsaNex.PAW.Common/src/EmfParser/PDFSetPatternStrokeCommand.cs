/*
 * Replays a tiling-pattern stroke: Execute makes the stored PdfPatternPainter the pattern used for
 * later strokes through SetPatternStroke.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace GarsaNex.PAW.EmfParser
{
	internal class PDFSetPatternStrokeCommand : PDFCommand
	{
		public PdfPatternPainter p;

		public PDFSetPatternStrokeCommand(PdfPatternPainter value)
		{
			p = value;
		}

		public override void Execute()
		{
			writer.GraphicsContent.SetPatternStroke(p);
		}
	}
}
