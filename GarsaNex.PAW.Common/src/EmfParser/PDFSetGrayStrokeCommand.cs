/*
 * Replays a gray stroke level, passed unchanged to SetGrayStroke; in PDF, 0 is black and 1 is
 * white.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace GarsaNex.PAW.EmfParser
{
	internal class PDFSetGrayStrokeCommand : PDFCommand
	{
		public float m_fValue;

		public PDFSetGrayStrokeCommand(float value)
		{
			m_fValue = value;
		}

		public override void Execute()
		{
			writer.GraphicsContent.SetGrayStroke(m_fValue);
		}
	}
}
