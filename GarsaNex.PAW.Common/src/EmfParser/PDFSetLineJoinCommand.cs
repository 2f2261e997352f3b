/*
 * Replays a PDF line-join style through SetLineJoin, where PDF defines 0 as miter, 1 as round and
 * 2 as bevel.
 */
namespace GarsaNex.PAW.EmfParser
{
	internal class PDFSetLineJoinCommand : PDFCommand
	{
		private int m_iValue;

		public PDFSetLineJoinCommand(int value)
		{
			m_iValue = value;
		}

		public override void Execute()
		{
			writer.GraphicsContent.SetLineJoin(m_iValue);
		}
	}
}
