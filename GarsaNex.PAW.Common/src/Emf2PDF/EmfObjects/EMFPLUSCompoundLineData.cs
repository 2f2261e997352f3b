/*
 * Reads a 32-bit count and then that many floats of compound line data, storing both the count and
 * the array.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    /// <summary>
    /// [MS-EMFPLUS].pdf Page 165
    /// </summary>
    class EmfPlusCompoundLineData : EmBaseObject
    {
        public EmfPlusCompoundLineData(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
            int cll = GetInt32();
            this["CompoundLineDataSize"] = cll;
            this["CompoundLineData"] = GetFloatArray(cll);
        }

    }
}
