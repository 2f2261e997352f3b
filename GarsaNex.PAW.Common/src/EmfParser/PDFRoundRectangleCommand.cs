/*
 * Replays a rounded-rectangle path with corner radius r. It derives directly from PDFCommand
 * rather than the line-painting base, yet is still marked as a clipping operation.
 */
namespace GarsaNex.PAW.EmfParser
{
	internal class PDFRoundRectangleCommand : PDFCommand, PDFClippingOperation
	{
		private float m_x;
		private float m_y;
		private float m_w;
		private float m_h;
		private float m_r;

		public PDFRoundRectangleCommand(float x, float y, float w, float h, float r)
		{
			m_x = x;
			m_y = y;
			m_w = w;
			m_h = h;
			m_r = r;
		}

		public override void Execute()
		{
			writer.GraphicsContent.RoundRectangle(m_x, m_y, m_w, m_h, m_r);
		}
	}
}
