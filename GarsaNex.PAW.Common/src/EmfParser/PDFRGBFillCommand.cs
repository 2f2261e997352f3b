/*
 * Holds an RGB fill color so it can be replayed later: the constructor stores the three components
 * unchanged, and Execute passes them to SetRgbColorFill so that later fills use that color.
 */
namespace GarsaNex.PAW.EmfParser
{
	internal class PDFRGBFillCommand : PDFCommand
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

		public PDFRGBFillCommand(int red, int green, int blue)
		{
			this.m_iRed = red;
			this.m_iGreen = green;
			this.m_iBlue = blue;
		}

		public override void Execute()
		{
			writer.GraphicsContent.SetRgbColorFill(m_iRed, m_iGreen, m_iBlue);
		}
	}
}
