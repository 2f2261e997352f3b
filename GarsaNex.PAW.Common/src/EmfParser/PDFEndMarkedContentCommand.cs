/*
 * Closes the current marked-content sequence when executed; containers insert added commands just
 * before it.
 */
namespace GarsaNex.PAW.EmfParser
{
    class PDFEndMarkedContentCommand : PDFTextCommand
    {

        public PDFEndMarkedContentCommand() : base()
        {
        }

        public override void Execute()
        {
            writer.GraphicsContent.EndMarkedContentSequence();
        }
    }
}
