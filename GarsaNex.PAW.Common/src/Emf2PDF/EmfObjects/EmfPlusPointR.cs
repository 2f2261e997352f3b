/*
 * The constructor reads no bytes, so creating this object leaves the stream position unchanged.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    internal class EmfPlusPointR : PointBase
    {
        public EmfPlusPointR(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
        }
    }
}
