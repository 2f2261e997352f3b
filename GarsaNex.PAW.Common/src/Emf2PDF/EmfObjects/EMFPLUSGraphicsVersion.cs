/*
 * Reads the 32-bit graphics version word, checks its signature field against a fixed constant, and
 * stores the signature and the version.
 */
using System;

namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    /// <summary>
    /// [MS-EMFPLUS].pdf Page 133
    /// </summary>
    class EmfPlusGraphicsVersion : EmBaseObject
    {
        public EmfPlusGraphicsVersion(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
            int val = GetInt32();
            // The signature comes from GetBits3 with 12 and 20, and the version from GetBits3 with
            // 0 and 12 on the same word.
            int signature = EMFXmlWriter.GetBits3(val, 12, 20);
            if (signature != 0xDBC01)
            {
                // A mismatch throws, which aborts the constructor of the object that owns this
                // version and stops its parse.
                throw new Exception("Invalid Metafile Signature, Data parsing error");
            }
            this["MetafileSignature"] = signature;
            this.AddEnumAttribute("GraphicsVersion", (enGraphicsVersion)EMFXmlWriter.GetBits3(val, 0, 12));
        }

    }
}
