/*
 * Parses a length-prefixed line path: it reads the byte length, parses the nested path, then moves
 * the read position to the end that the length gives.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    class EmfPlusLinePath : EmBaseObject
    {
        public EmfPlusPath Path
        {
            get
            {
                return this["LinePath"] as EmfPlusPath;
            }
        }

        public EmfPlusLinePath(EMFXmlWriter parent, string name)
            :base( parent, name)
        {
            int size = GetInt32();
            this["LinePathLength"] = size;
            int pos = Position + size;

            this["LinePath"] = new EmfPlusPath(this, "LinePath");

            Position = pos;
        }
    }
}
