/*
 * Reads a design vector: a signature, an axis count, then that many 32-bit values, each stored as
 * an attribute.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    internal class DesignVector : EmBaseObject
    {
        public DesignVector(EMFXmlWriter parent, string name) : base(parent, name)
        {
            this["Signature"] = GetInt32();
            int NumAxes = GetInt32();
            this["NumAxes"] = NumAxes;
            this["Values"] = GetInt32Array(NumAxes);            
        }
    }
}
