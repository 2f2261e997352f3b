/*
 * Abstract base shared by the text-related commands; it adds nothing to PDFCommand beyond the type
 * itself.
 */
namespace GarsaNex.PAW.EmfParser
{
	internal abstract class PDFTextCommand : PDFCommand
	{
		protected PDFTextCommand()
		{
		}
	}
}
