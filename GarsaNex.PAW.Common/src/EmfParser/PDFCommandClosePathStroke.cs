/*
 * Executing it closes the current path and strokes it on the shared writer.
 */
namespace GarsaNex.PAW.EmfParser
{
	internal class PDFCommandClosePathStroke : PDFCommand
	{
		public PDFCommandClosePathStroke()
		{
		}

		public override void Execute ()
		{
			writer.GraphicsContent.ClosePathStroke();

		}
	}
}
