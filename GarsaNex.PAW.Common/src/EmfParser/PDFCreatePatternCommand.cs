/*
 * Stores a pattern width and height, always set by the only constructor, and passes them to
 * GraphicsContent.CreatePattern when executed.
 */
namespace GarsaNex.PAW.EmfParser
{
    class PDFCreatePatternCommand : PDFCommand
    {
        private float m_width = -1.0f;
        private float m_height = -1.0f;

        public PDFCreatePatternCommand(float width, float height)
        {
            m_width = width;
            m_height = height;
        }

        public override void Execute()
        {
            writer.GraphicsContent.CreatePattern(m_width, m_height);
        }

    }
}
