/*
 * Replays a graphics-state save, which pushes the current state until a matching restore command
 * pops it.
 */
namespace GarsaNex.PAW.EmfParser
{
	internal class PDFSaveStateCommand : PDFCommand
	{
		public PDFSaveStateCommand()
		{

		}

		public override void Execute()
		{
			writer.GraphicsContent.SaveState();
		}
	}
}
