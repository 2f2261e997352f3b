/*
 * Replays an RGB stroke color from three integer components. It makes the same SetRgbColorStroke
 * call as the RGB stroke command but exposes no getters.
 */
namespace GarsaNex.PAW.EmfParser
{
	internal class PDFSetRGBColorStrokeCommand : PDFCommand
	{
		private int m_red;
		private int m_green;
		private int m_blue;


		public PDFSetRGBColorStrokeCommand(int red, int green, int blue)
		{
			m_red = red;
			m_green = green;
			m_blue = blue;
		}

		public override void Execute()
		{
			writer.GraphicsContent.SetRgbColorStroke(m_red, m_green, m_blue);
		}
	}
}
