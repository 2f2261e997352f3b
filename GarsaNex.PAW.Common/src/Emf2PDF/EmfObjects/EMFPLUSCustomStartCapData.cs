/*
 * Reads a custom start cap block: a 32-bit size stored as CustomStartCapSize, then the nested
 * custom line cap.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    /// <summary>
    /// [MS-EMFPLUS].pdf Page 175
    /// </summary>
    class EmfPlusCustomStartCapData : EmBaseObject
    {
        public EmfPlusCustomStartCapData(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
            this["CustomStartCapSize"] = GetInt32();
            this["CustomStartCap"] = new EmfPlusCustomLineCap(this, "CustomStartCap");
        }
    }
}
