/*
 * A point type whose constructor reads no bytes and sets no attributes of its own.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    class EmfPlusPointR : PointBase
    {
        public EmfPlusPointR(EMFXmlWriter parent, string name) : base(parent, name)
        {
        }
    }
}
