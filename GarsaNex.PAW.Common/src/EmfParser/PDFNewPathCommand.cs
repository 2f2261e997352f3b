/*
 * Ends the current path without painting it; checkPathSyntax inserts these commands and
 * removeEmptyPath drops them.
 */
namespace GarsaNex.PAW.EmfParser
{
    class PDFNewPathCommand : PDFCommand, PDFClippingOperation
    {

        public PDFNewPathCommand() : base()
        {
        }

        public override void Execute()
        {
            writer.GraphicsContent.NewPath();	// n
        }
    }
}
