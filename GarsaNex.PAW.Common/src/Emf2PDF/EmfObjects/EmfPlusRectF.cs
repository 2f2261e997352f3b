/*
 * Reads a rectangle stored as four floats (left, top, width, height) and derives its right and
 * bottom edges. For example, left 1.5 and width 2.25 give Right 3.75.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    class EmfPlusRectF : RectBase
    {
        public EmfPlusRectF(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
            float left = GetFloat();
            float top = GetFloat(); 
            float width = GetFloat();
            float height = GetFloat();
            this["Left"] = left;
            this["Top"] = top;
            this["Right"] = left + width;
            this["Width"] = width;
            this["Bottom"] = top + height;
            this["Height"] = height;
        }
    }
}
