/*
 * Reads the variable tail of a string format: TabStopCount floats stored as TabStops0, TabStops1
 * and so on, followed by RangeCount character ranges. A count of zero or less reads nothing.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    class EmfPlusStringFormatData : EmBaseObject
    {
        public EmfPlusStringFormatData(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
            int count = parent.GetInt32Attribute("TabStopCount");
            
            for (int i = 0; i < count; i++)
            {
                string key = "TabStops" + i.ToString();
                this[key] = GetFloat();
            }

            count = parent.GetInt32Attribute("RangeCount");

            for (int i = 0; i < count; i++)
            {
                string key = "RangeCount" + i.ToString();
                this[key] = new EmfPlusCharacterRange(this, key);
            }
        }
    }
}
