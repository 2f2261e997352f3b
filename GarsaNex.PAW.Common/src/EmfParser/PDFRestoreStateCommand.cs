/*
 * Replays a graphics-state restore, which pops the state pushed by a matching earlier save
 * command.
 */
namespace GarsaNex.PAW.EmfParser
{
	internal class PDFRestoreStateCommand : PDFCommand
	{
		public PDFRestoreStateCommand()
		{
		}

		public override void Execute()
		{
			writer.GraphicsContent.RestoreState();
		}
	}
}
