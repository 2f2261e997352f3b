/*
 * Starts a new subpath at (X, Y) when executed. It also carries a text start position, textX and
 * textY, which Execute does not use; all four values can be changed through properties. In the
 * optimizer a move opens a path: checkPathSyntax tracks it to decide where to insert a new-path
 * command, and rearrangeFillColorCommands tracks it to decide where to move a fill color.
 */
namespace GarsaNex.PAW.EmfParser
{
    class PDFMoveCommand : PDFLinePaintingCommand, PDFClippingOperation
    {
        protected float m_fX;
        protected float m_fY;
        protected float m_fTextX;	// text start X
        protected float m_fTextY;	// text start Y

        public PDFMoveCommand(float x, float y, float textX, float textY)
            : base()
        {
            this.m_fX = x;
            this.m_fY = y;
            this.m_fTextX = textX;
            this.m_fTextY = textY;
        }

        public float X
        {
            get
            {
                return m_fX;
            }
            set
            {
                m_fX = value;
            }
        }

        public float Y
        {
            get
            {
                return m_fY;
            }
            set
            {
                m_fY = value;
            }
        }

        public float textX
        {
            get
            {
                return m_fTextX;
            }
            set
            {
                m_fTextX = value;
            }
        }

        public float textY
        {
            get
            {
                return m_fTextY;
            }
            set
            {
                m_fTextY = value;
            }
        }

        public override void Execute()
        {
            writer.GraphicsContent.MoveTo(m_fX, m_fY);
        }
    }
}
