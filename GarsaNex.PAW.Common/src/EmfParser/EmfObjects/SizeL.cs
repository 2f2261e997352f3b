/*
 * Reads a size as two 32-bit signed integers, X then Y, and stores them both in fields and as
 * named attributes.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
	/// <summary>
	/// Summary description for SizeL.
	/// </summary>
	public class SizeL : EmBaseObject
	{
		private int m_x;
		private int m_y;
		public int X
		{
			get
			{
				return m_x;
			}
		}
		public int Y
		{
			get
			{
				return m_y;
			}
		}
		public SizeL( EMFXmlWriter parent, string name) : base( parent, name)
		{
			m_x = GetInt32();
			m_y = GetInt32();
			this["X"]=m_x;
			this["Y"]=m_y;
		}
	}
}
