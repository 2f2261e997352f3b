/*
 * Applies the even-odd clipping rule to the current path when executed; it carries no data.
 */
namespace GarsaNex.PAW.EmfParser
{
    class PDFEoClipCommand : PDFCommand, PDFClippingOperation
    {
        public PDFEoClipCommand()
            : base()
        {
        }

        public override void Execute()
        {
            writer.GraphicsContent.EoClip();
        }
    }
}
