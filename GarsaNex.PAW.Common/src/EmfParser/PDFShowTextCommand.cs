/*
 * Text command that shows either a plain string or a kerned PdfTextArray, depending on which
 * constructor built it.
 */
using iTextSharp.text.pdf;

namespace GarsaNex.PAW.EmfParser
{
	internal class PDFShowTextCommand : PDFTextCommand
	{
		private string m_sText;
		private PdfTextArray m_array;

		public PDFShowTextCommand(string text)
		{
			m_sText = text;
		}

		public PDFShowTextCommand(PdfTextArray arr)
		{
			this.m_array = arr;
		}

		public override void Execute()
		{
			// A non-null string takes priority. The array constructor leaves m_sText null, so in
			// that case the array overload runs instead.
			if (m_sText != null)
			{
				writer.GraphicsContent.ShowText(m_sText);
			}
			else
			{
				writer.GraphicsContent.ShowText(m_array);
			}
		}
	}
}
