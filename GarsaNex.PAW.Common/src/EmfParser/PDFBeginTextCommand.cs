/*
 * Executing it opens a text object on the shared writer's graphics content.
 */
namespace GarsaNex.PAW.EmfParser
{
	internal class PDFBeginTextCommand: PDFTextCommand
	{
		public PDFBeginTextCommand()
		{
		}

		public override void Execute ()
		{
			writer.GraphicsContent.BeginText();
		}
	}
}
