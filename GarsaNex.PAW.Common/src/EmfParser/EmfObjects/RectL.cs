namespace GarsaNex.PAW.EmfParser.EmfObjects
{
	/// <summary>
	/// Summary description for RectL.
	/// </summary>
	internal class RectL : RectBase
	{
		public RectL( EMFXmlWriter parent, string name) : base( parent, name)
		{
			// Get in int32 and convert it into coordinates
			float left = GetInt32();
			float top = GetInt32();
			float right = GetInt32();
			float bottom = GetInt32();
			this["Left"]=left;
			this["Top"]=top;
			this["Right"]=right;
			this["Bottom"]=bottom;			
			// Width and height are differences, e.g. left 10 and right 50 give width 40; inverted
			// edges give negative values.
			this["Width"]=right-left;
			this["Height"]=bottom-top;						
		}
	}
}
