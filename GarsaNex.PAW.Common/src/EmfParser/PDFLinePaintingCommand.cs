/*
 * Abstract base marking path-building commands, which optimizer passes and containers test for by
 * type.
 */
namespace GarsaNex.PAW.EmfParser
{
    abstract class PDFLinePaintingCommand : PDFCommand
    {
        protected PDFLinePaintingCommand()
            : base()
        {
        }
    }
}
