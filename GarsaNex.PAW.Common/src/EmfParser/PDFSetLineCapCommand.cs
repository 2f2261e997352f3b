/*
 * Replays a PDF line-cap style. The integer goes unchanged to SetLineCap, where PDF defines 0 as
 * butt, 1 as round and 2 as projecting square.
 */
namespace GarsaNex.PAW.EmfParser
{
	internal class PDFSetLineCapCommand : PDFCommand
	{
		private int m_iValue;

		public PDFSetLineCapCommand(int value)
		{
			m_iValue = value;
		}

		public override void Execute()
		{
			writer.GraphicsContent.SetLineCap(m_iValue);
		}
	}
}
