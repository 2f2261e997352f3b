/*
 * Decodes a run-length entry from one byte holding the B bit and run count, then parses the
 * following point type byte.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    class EmfPlusPathPointTypeRLE : EmBaseObject
    {
        public EmfPlusPathPointTypeRLE(EMFXmlWriter parent, string name) : base(parent, name)
        {
            int nVal = GetByte();
            this["B"] = EMFXmlWriter.GetBits3(nVal, 7, 1);
            this["RunCount"] = EMFXmlWriter.GetBits3(nVal, 0, 6);
            this["PointType"] = new EmfPlusPathPointType(this, "PointType");
        }
    }
}
