/*
 * Fills the current path using the nonzero winding rule when executed; it carries no data.
 */
namespace GarsaNex.PAW.EmfParser
{
    class PDFFillCommand : PDFCommand
    {
        public PDFFillCommand()
            : base()
        {
        }

        public override void Execute()
        {
            writer.GraphicsContent.Fill();
        }

    }
}
