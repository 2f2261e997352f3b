/*
 * Reads a size-prefixed custom end cap and moves the stream position to the end of the
 * size-declared block.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    /// <summary>
    /// [MS-EMFPLUS].pdf Page 166
    /// </summary>
    class EmfPlusCustomEndCapData : EmBaseObject
    {
        public EmfPlusCustomEndCapData(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
            int ccl = GetInt32();
            this["CustomEndCapSize"] = ccl;
            // The end position is taken right after the size field, so the next read starts there
            // however many bytes the nested cap parser used.
            int startPos = this.Position + ccl;
            this["CustomEndCap"] = new EmfPlusCustomLineCap(this, "CustomEndCap");
            this.Position = startPos;
        }
    }
}
