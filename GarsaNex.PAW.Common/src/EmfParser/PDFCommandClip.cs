/*
 * Executing it makes the current path a nonzero winding clip on the shared writer.
 */
namespace GarsaNex.PAW.EmfParser
{
	internal class PDFCommandClip : PDFCommand, PDFClippingOperation
	{
		public PDFCommandClip()
		{
		}

		public override void Execute()
		{
			writer.GraphicsContent.Clip();
		}
	}
}
