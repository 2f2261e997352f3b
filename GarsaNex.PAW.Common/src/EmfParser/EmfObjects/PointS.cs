/*
 * Reads a point as two 16-bit signed values, X then Y, widens them to int and keeps them both in
 * fields and as attributes.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
	/// <summary>
	/// Summary description for PointS.
	/// </summary>
	internal class PointS : EmBaseObject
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
		public PointS( EMFXmlWriter parent, string name) : base( parent, name)
		{
			m_x = GetInt16();
			m_y = GetInt16();
			this["X"]=m_x;
			this["Y"]=m_y;
			
		}
	}
}
