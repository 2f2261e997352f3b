/*
 * Replays a stroke, which paints the current path using the current stroke color, width and dash
 * settings.
 */
namespace GarsaNex.PAW.EmfParser
{
	internal class PDFStrokeCommand : PDFCommand
	{
		public PDFStrokeCommand()
		{

		}

		public override void Execute()
		{
			writer.GraphicsContent.Stroke();
		}
	}
}
