/*
 * Replays a fill color held as an iTextSharp BaseColor. The field is public, so it can be replaced
 * before Execute passes it to SetColorFill.
 */
using iTextSharp.text;

namespace GarsaNex.PAW.EmfParser
{
	internal class PDFSetColorFillCommand : PDFCommand
	{
		public BaseColor m_value;

		public PDFSetColorFillCommand(BaseColor value)
		{
			this.m_value = value;
		}

		public override void Execute()
		{
			writer.GraphicsContent.SetColorFill(m_value);
		}
	}
}
