/*
 * Adds a straight segment from the current point to (m_fX, m_fY) when executed; it counts as line
 * painting for the optimizer.
 */
namespace GarsaNex.PAW.EmfParser
{
    class PDFLineToCommand : PDFLinePaintingCommand
    {
        protected float m_fX;
        protected float m_fY;

        public PDFLineToCommand(float x, float y)
        {
            this.m_fX = x;
            this.m_fY = y;
        }

        public override void Execute()
        {
            writer.GraphicsContent.LineTo(m_fX, m_fY);
        }
    }
}
