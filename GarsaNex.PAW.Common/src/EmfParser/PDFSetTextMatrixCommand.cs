/*
 * Text command that replays a text matrix [a b c d e f]. The values a to d scale, rotate and skew
 * the text, and e and f give its origin; for example, (1,0,0,1,72,700) places unrotated text at
 * 72,700.
 */
namespace GarsaNex.PAW.EmfParser
{
	internal class PDFSetTextMatrixCommand : PDFTextCommand
	{
		private float m_fA;
		private float m_fB;
		private float m_fC;
		private float m_fD;
		private float m_fE;
		private float m_fF;

		public PDFSetTextMatrixCommand(float a, float b, float c, float d, float e, float f)
		{
			m_fA = a;
			m_fB = b;
			m_fC = c;
			m_fD = d;
			m_fE = e;
			m_fF = f;
		}

		public override void Execute()
		{
			writer.GraphicsContent.SetTextMatrix(m_fA, m_fB, m_fC, m_fD, m_fE, m_fF);
		}
	}
}
