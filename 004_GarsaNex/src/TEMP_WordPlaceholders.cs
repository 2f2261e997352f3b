// TEMPORARY: placeholders for types other helpers' branches bring into 001 (BoundingPolygon with the licence
// branch); delete each part once main has the real one.
namespace GarsaNex.PAW.Common
{
    public class BoundingPolygon
    {
        public BoundingPolygon() { }
        public BoundingPolygon(BoundingBox box) { }
        public string XPath() { return ""; }
        public string YPath() { return ""; }
    }
}
