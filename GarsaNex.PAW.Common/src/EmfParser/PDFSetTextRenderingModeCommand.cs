/*
 * Text command that replays a PDF text rendering mode, such as 0 for fill, 1 for stroke and 3 for
 * invisible. The -1 initializer is always overwritten by the only constructor.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace GarsaNex.PAW.EmfParser
{
	internal class PDFSetTextRenderingModeCommand : PDFTextCommand
	{
		public int m_value = -1;

		public PDFSetTextRenderingModeCommand(int value)
		{
			m_value = value;
		}

		public override void Execute()
		{
			writer.GraphicsContent.SetTextRenderingMode(m_value);
		}

	}
}
