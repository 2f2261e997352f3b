/*
 * Abstract point with float coordinates, which subclasses must fill in through m_x and m_y; its
 * constructor reads nothing from the data.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
	/// <summary>
	/// Summary description for PointBase.
	/// </summary>
	internal abstract class PointBase : EmBaseObject
	{
		protected float		m_x;		
		protected float		m_y;
		public float X
		{
			get
			{
				return m_x;
			}
		}
		public float Y
		{
			get
			{
				return m_y;
			}
		}
		public PointBase( EMFXmlWriter parent, string name) : base( parent, name)
		{
		}
	}
}
