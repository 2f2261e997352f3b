/*
 * Keeps an image and six transformation values a to f and, when executed, draws the image through
 * the shared static writer's graphics content using those values.
 */
namespace GarsaNex.PAW.EmfParser
{
	internal class PDFAddImageCommand: PDFLinePaintingCommand
	{
		private float m_fA;
		private float m_fB;
		private float m_fC;
		private float m_fD;
		private float m_fE;
		private float m_fF;
		private iTextSharp.text.Image m_image;


		public PDFAddImageCommand(iTextSharp.text.Image image,float a, float b, float c, float d, float e, float f)
		{
			m_fA = a;
			m_fB = b;
			m_fC = c;
			m_fD = d;
			m_fE = e;
			m_fF = f;
			m_image = image;
		}

		public override void Execute ()
		{
			writer.GraphicsContent.AddImage(m_image,m_fA,m_fB,m_fC,m_fD,m_fE,m_fF);
		}
	}
}
