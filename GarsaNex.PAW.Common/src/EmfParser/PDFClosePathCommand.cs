/*
 * Executing it closes the current subpath on the shared writer's graphics content.
 */
namespace GarsaNex.PAW.EmfParser
{
	internal class PDFClosePathCommand : PDFCommand, PDFClippingOperation
	{
		public PDFClosePathCommand()
		{
		}

		public override void Execute ()
		{
			writer.GraphicsContent.ClosePath();
		}

	}
}
