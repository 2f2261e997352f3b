/*
 * Holds the six values of a transformation matrix and, when executed, concatenates them onto the
 * current transformation matrix through writer.GraphicsContent. getMatrix lets container state
 * tracking apply the same transform to a BuffGState.
 */
namespace GarsaNex.PAW.EmfParser
{
    class PDFConcatCTMCommand : PDFCommand
    {
        private float m_fA;
        private float m_fB;
        private float m_fC;
        private float m_fD;
        private float m_fE;
        private float m_fF;

        public PDFConcatCTMCommand(float a, float b, float c, float d, float e, float f)
        {
            this.m_fA = a;
            this.m_fB = b;
            this.m_fC = c;
            this.m_fD = d;
            this.m_fE = e;
            this.m_fF = f;
        }

        /// <summary>
        /// a and b come from row 0, c and d from row 1, and e and f from row 2 of the given Matrix,
        /// each cast to float.
        /// </summary>
        public PDFConcatCTMCommand(Matrix mat)
        {
            this.m_fA = (float)mat[0, 0];
            this.m_fB = (float)mat[0, 1];
            this.m_fC = (float)mat[1, 0];
            this.m_fD = (float)mat[1, 1];
            this.m_fE = (float)mat[2, 0];
            this.m_fF = (float)mat[2, 1];
        }

        public Matrix getMatrix()
        {
            return new Matrix(m_fA, m_fB, m_fC, m_fD, m_fE, m_fF);
        }

        public override void Execute()
        {
            writer.GraphicsContent.ConcatCtm(m_fA, m_fB, m_fC, m_fD, m_fE, m_fF);
        }
    }
}
