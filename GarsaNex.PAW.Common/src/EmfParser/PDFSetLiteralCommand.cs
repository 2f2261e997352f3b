/*
 * Writes the stored string directly into the content stream through SetLiteral, instead of through
 * the typed operator methods the other commands use.
 */
namespace GarsaNex.PAW.EmfParser
{
	internal class PDFSetLiteralCommand : PDFCommand
	{
		protected string m_s;

		public PDFSetLiteralCommand(string s)
		{
			m_s = s;
		}

		public override void Execute()
		{
			writer.GraphicsContent.SetLiteral(m_s);
		}
	}
}
