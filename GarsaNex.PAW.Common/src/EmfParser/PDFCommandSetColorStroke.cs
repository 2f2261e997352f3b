/*
 * Holds an iTextSharp BaseColor and, when executed, sets it as the stroke color on
 * writer.GraphicsContent.
 */
namespace GarsaNex.PAW.EmfParser
{
    class PDFCommandSetColorStroke : PDFCommand
    {
        public iTextSharp.text.BaseColor color;

        public PDFCommandSetColorStroke(iTextSharp.text.BaseColor aColor)
        {
            color = aColor;
        }

        public override void Execute()
        {
            writer.GraphicsContent.SetColorStroke(color);
        }
    }
}
