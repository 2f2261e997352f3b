/*
 * Replays a miter limit, which in PDF caps how far a mitered join may extend before it is drawn
 * beveled.
 */
namespace GarsaNex.PAW.EmfParser
{
	internal class PDFSetMiterLimitCommand : PDFCommand
	{
		private float m_fValue;

		public PDFSetMiterLimitCommand(float value)
		{
			m_fValue = value;
		}

		public override void Execute()
		{
			writer.GraphicsContent.SetMiterLimit(m_fValue);
		}
	}
}
