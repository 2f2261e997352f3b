/*
 * Reads a signature, an axis count and then exactly that many 32-bit values into the Values
 * attribute.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    internal class DesignVector : EmBaseObject
    {
        public DesignVector(EMFXmlWriter parent, string name)
            : base(parent, name)
        {

            this["Signature"] = GetInt32();

            int numAxes = GetInt32();
            this["NumAxes"] = numAxes;

            this["Values"] = GetInt32Array(numAxes);
        }
    }
}
