/*
 * Ends the current text object (ET) on writer.GraphicsContent when executed; it carries no data.
 */
namespace GarsaNex.PAW.EmfParser
{
    class PDFEndTextCommand : PDFTextCommand
    {

        public PDFEndTextCommand() : base()
        {
        }

        public override void Execute()
        {
            writer.GraphicsContent.EndText();
        }
    }
}
