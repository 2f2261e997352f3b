/*
 * Reads one run-length byte and stores the B and RunCount bit fields from it, then reads the point
 * type byte that follows as the child PointType.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    class EmfPlusPathPointTypeRLE : EmBaseObject
    {
        public EmfPlusPathPointTypeRLE(EMFXmlWriter parent, string name) : base(parent, name)
        {
            int runCount = GetByte();
            this["B"] = EMFXmlWriter.GetBits3(runCount, 7, 1);
            this["RunCount"] = EMFXmlWriter.GetBits3(runCount, 0, 6);
            this["PointType"] = new EmfPlusPathPointType(this, "PointType");
        }
    }
}
