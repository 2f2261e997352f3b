/*
 * Adds a curve segment to the current path. The six-argument constructor gives all three points,
 * while the four-argument one leaves the third point as NaN. Execute uses that NaN to choose the
 * four-argument CurveTo overload.
 */
namespace GarsaNex.PAW.EmfParser
{
    class PDFCurveToCommand : PDFLinePaintingCommand, PDFClippingOperation
    {
        private float m_fX1;
        private float m_fY1;
        private float m_fX2;
        private float m_fY2;
        /// <summary>
        /// NaN marks a curve built by the four-argument constructor; Execute tests only m_fX3.
        /// </summary>
        private float m_fX3 = float.NaN;
        private float m_fY3 = float.NaN;

        public PDFCurveToCommand(float x1, float y1, float x2, float y2, float x3, float y3)
        {
            this.m_fX1 = x1;
            this.m_fX2 = x2;
            this.m_fX3 = x3;
            this.m_fY1 = y1;
            this.m_fY2 = y2;
            this.m_fY3 = y3;
        }

        public PDFCurveToCommand(float x1, float y1, float x2, float y2)
        {
            this.m_fX1 = x1;
            this.m_fX2 = x2;
            this.m_fY1 = y1;
            this.m_fY2 = y2;
        }

        public override void Execute()
        {
            if (!float.IsNaN(m_fX3))
            {
                writer.GraphicsContent.CurveTo(m_fX1, m_fY1, m_fX2, m_fY2, m_fX3, m_fY3);
            }
            else
            {
                writer.GraphicsContent.CurveTo(m_fX1, m_fY1, m_fX2, m_fY2);
            }
        }
    }
}
