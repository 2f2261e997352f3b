/*
 * Reads a rectangle as four floats (x, y, width, height) and derives Right and Bottom from them.
 * For example, y 2.5 and height 4 give Top 2.5 and Bottom 6.5.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    class EmfPlusRectF : RectBase
    {
        public EmfPlusRectF(EMFXmlWriter parent, string name) : base(parent, name)
        {
            float x = GetFloat();
            float y = GetFloat();
            float width = GetFloat();
            float height = GetFloat();
            this["Left"] = x;
            this["Top"] = y;
            this["Right"] = x + width;
            this["Width"] = width;
            this["Bottom"] = y + height;
            this["Height"] = height;
       }
    }
}
