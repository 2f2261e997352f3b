/*
 * Executing it closes the path, fills it by the nonzero winding rule, and strokes it.
 */
namespace GarsaNex.PAW.EmfParser
{
	internal class PDFClosePathFillStrokeCommand : PDFCommand
	{
		public PDFClosePathFillStrokeCommand()
		{
		}

		public override void Execute()
		{
			writer.GraphicsContent.ClosePathFillStroke();
		}
	}
}
