/*
 * Moves the text position by (m_fX, m_fY) from the start of the current line when executed; as a
 * PDFTextCommand it counts as text in removeUnneccesaryFonts.
 */
namespace GarsaNex.PAW.EmfParser
{
    class PDFMoveTextCommand : PDFTextCommand
    {

        private float m_fX;	// text start X
        private float m_fY;	// text start Y

        public PDFMoveTextCommand(float x, float y)
            : base()
        {
            m_fX = x;
            m_fY = y;
        }

        public override void Execute()
        {
            writer.GraphicsContent.MoveText(m_fX, m_fY);
        }
    }
}
