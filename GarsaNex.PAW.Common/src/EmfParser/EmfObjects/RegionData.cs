/*
 * Reads region data: a header, then as many RectL rectangles, named Data0, Data1 and so on, as the
 * header count allows.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
	/// <summary>
	/// Summary description for RegionData.
	/// </summary>
	internal class RegionData : EmBaseObject
	{
		public RegionData(EMFXmlWriter parent, string name) : base( parent, name)
		{
			RegionDataHeader rdh = new RegionDataHeader(this,"RegionDataHeader");
			// each rectangle occupies four 32-bit values
			long remaining = (long)DataArray.Length - this.Position;
			// The header count is capped by the bytes left, so a count of 100 with 40 bytes
			// remaining reads only 2 rectangles.
			uint available = remaining > 0 ? (uint)(remaining / 16) : 0;
			uint count = rdh.Count < available ? rdh.Count : available;
			for(uint i = 0;i<count;i++)
			{
				string nodeName = "Data" + i.ToString();
				this[nodeName] = new RectL(this ,nodeName);
			}
		}

		public bool SelectRegion()
		{
			return false;
		}
	}
}
