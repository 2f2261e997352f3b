/*
 * Replays a gray fill level, passed unchanged to SetGrayFill; in PDF, 0 is black and 1 is white.
 */
using iTextSharp.text.pdf;
using iTextSharp.text;

namespace GarsaNex.PAW.EmfParser
{
	internal class PDFSetGrayFillCommand : PDFCommand
	{
		public float m_fValue;

		public PDFSetGrayFillCommand(float value)
		{
			m_fValue = value;
		}

		public override void Execute()
		{
			writer.GraphicsContent.SetGrayFill(m_fValue);
		}
	}
}
