/*
 * Creates an iTextSharp PdfTemplate of the given width and height when executed and keeps it in
 * m_template, which stays null until Execute runs.
 */
using iTextSharp.text.pdf;

namespace GarsaNex.PAW.EmfParser
{
    class PDFCreateTemplateCommand : PDFCommand
    {

        public float m_fWidth;
        public float m_fHeight;
        public PdfTemplate m_template;

        public PDFCreateTemplateCommand(float width, float height)
        {
            m_fHeight = height;
            m_fWidth = width;
        }

        public override void Execute()
        {
            m_template = writer.GraphicsContent.CreateTemplate(m_fWidth, m_fHeight);
        }
    }
}
