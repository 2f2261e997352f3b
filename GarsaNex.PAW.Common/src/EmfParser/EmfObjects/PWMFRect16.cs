/*
 * Reads a rectangle as four signed 16-bit values, Left, Top, Right and Bottom, and stores them as
 * attributes without Width or Height.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
	/// <summary>
	/// Summary description for PWMFRect16.
	/// </summary>
	internal class PWMFRect16 : EmBaseObject
	{
		public PWMFRect16( EMFXmlWriter parent, string name) : base( parent, name)
		{
			this["Left"]=GetInt16();
			this["Top"]=GetInt16();
			this["Right"]=GetInt16();
			this["Bottom"]=GetInt16();			
		}
	}
}
