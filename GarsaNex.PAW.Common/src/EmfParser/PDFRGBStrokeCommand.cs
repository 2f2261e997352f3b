/*
 * Stroke-color counterpart of the RGB fill command: it keeps three integer components, exposes
 * them read-only, and Execute passes them unchanged to SetRgbColorStroke so that later path
 * strokes use that color.
 */
namespace GarsaNex.PAW.EmfParser
{
	internal class PDFRGBStrokeCommand : PDFCommand
	{
		protected int m_iRed;
		protected int m_iGreen;
		protected int m_iBlue;

		public int Red
		{
			get
			{
				return m_iRed;
			}
		}

		public int Green
		{
			get
			{
				return m_iGreen;
			}
		}

		public int Blue
		{
			get
			{
				return m_iBlue;
			}
		}

		public PDFRGBStrokeCommand(int red, int green, int blue)
		{
			this.m_iRed = red;
			this.m_iGreen = green;
			this.m_iBlue = blue;
		}

		public override void Execute()
		{
			writer.GraphicsContent.SetRgbColorStroke(m_iRed, m_iGreen, m_iBlue);
		}
	}
}
