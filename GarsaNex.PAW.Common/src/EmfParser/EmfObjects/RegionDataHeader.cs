/*
 * Reads the region header fields in order: Size, Type, the rectangle count and RgnSize as unsigned
 * 32-bit values, then the Bounds rectangle. Count passes the rectangle count to RegionData.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
	/// <summary>
	/// Summary description for RegionDataHeader.
	/// </summary>
	internal class RegionDataHeader : EmBaseObject
	{
		private uint m_count ;

		public uint Count
		{
			get
			{
				return m_count;
			}
		}
		public RegionDataHeader(EMFXmlWriter parent, string name) : base( parent, name)
		{
			this["Size"] = GetUINT32();
			this["Type"] = GetUINT32();
			m_count = GetUINT32();
			this["CountRects"] = m_count;
			uint rgnSize = GetUINT32();
			this["RgnSize"] = rgnSize;
			this["Bounds"] = new RectL(this,"Bounds");
		}
	}
}
