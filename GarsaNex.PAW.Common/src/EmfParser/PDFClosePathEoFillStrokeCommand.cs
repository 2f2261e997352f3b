/*
 * Executing it closes the path, fills it by the even-odd rule, and strokes it.
 */
namespace GarsaNex.PAW.EmfParser
{
	internal class PDFClosePathEoFillStrokeCommand: PDFCommand
	{
		public PDFClosePathEoFillStrokeCommand()
		{
		}

		public override void Execute()
		{
			writer.GraphicsContent.ClosePathEoFillStroke();
		}
	}
}
