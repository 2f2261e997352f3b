/*
 * Reads a rectangle stored as four 16-bit integers (left, top, width, height) and derives its
 * right and bottom edges. For example, left 10 and width 5 give Right 15.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    class EmfPlusRect : RectBase
    {
        public EmfPlusRect(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
            float left = GetInt16();
            float top = GetInt16();
            float width = GetInt16();
            float height = GetInt16();
            this["Left"] = left;
            this["Top"] = top;
            this["Right"] = left + width;
            this["Width"] = width;
            this["Bottom"] = top + height;
            this["Height"] = height;
        }
    }
}
