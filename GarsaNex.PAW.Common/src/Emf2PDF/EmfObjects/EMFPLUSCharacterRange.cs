/*
 * Reads a character range as two 32-bit integers, First then Length, each stored under its own
 * key.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    /// <summary>
    /// [MS-EMFPLUS].pdf Page 163
    /// </summary>
    class EmfPlusCharacterRange : EmBaseObject
    {
        public EmfPlusCharacterRange(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
            this["First"] = GetInt32();
            this["Length"] = GetInt32();
        }
    }
}
