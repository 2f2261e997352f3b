using iTextSharp.text;
using iTextSharp.text.pdf;

namespace GarsaNex.PAW.EmfParser
{
	/// <summary>
	/// Replays a stroke line width in user-space units; in PDF, 0 requests the thinnest line the
	/// device can render.
	/// </summary>
	internal class PDFSetLineWidthCommand : PDFCommand
	{
		public float m_fValue;

		public PDFSetLineWidthCommand(float value)
		{
			m_fValue = value;
		}

		public override void Execute()
		{
			writer.GraphicsContent.SetLineWidth(m_fValue);
		}
	}
}
