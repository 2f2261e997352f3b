/*
 * Fills the current path using the even-odd rule when executed; it carries no data.
 */
namespace GarsaNex.PAW.EmfParser
{
    class PDFEoFillCommand : PDFCommand
    {
        public PDFEoFillCommand()
            : base()
        {
        }

        public override void Execute()
        {
            writer.GraphicsContent.EoFill();
        }

    }
}
