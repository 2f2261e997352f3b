/*
 * Reads a rectangle as four 16-bit integers (x, y, width, height) and stores them as floats,
 * deriving Right and Bottom. For example, x 10 and width 5 give Left 10 and Right 15.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    class EmfPlusRect : RectBase
    {
        public EmfPlusRect(EMFXmlWriter parent, string name) : base(parent, name)
        {
            float x = GetInt16();
            float y = GetInt16();
            float width = GetInt16();
            float height = GetInt16();
            this["Left"] = x;
            this["Top"] = y;
            this["Right"] = x + width;
            this["Width"] = width;
            this["Bottom"] = y + height;
            this["Height"] = height;
        }
    }
}
