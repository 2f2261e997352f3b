/*
 * Reads a character range as two 32-bit integers, First then Length, stored as attributes.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    internal class EmfPlusCharacterRange : EmBaseObject
    {
        public EmfPlusCharacterRange(Base.EMFXmlWriter parent, string name) : base(parent, name)
        {
            this["First"] = this.GetInt32();
            this["Length"] = this.GetInt32();
        }
    }
}
