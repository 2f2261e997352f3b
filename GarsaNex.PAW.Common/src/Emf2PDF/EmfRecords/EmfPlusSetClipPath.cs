using GarsaNex.PAW.Emf2PDF.EmfObjects;
using System;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EmfPlusSetClipPath : EmRecord
    {
        public EmfPlusSetClipPath(EMFXmlWriter parent)
            : base(parent)
        {
            // The low 8 bits hold the path object ID and bits 8-11 the combine mode. WritePDF
            // returns false and applies no clip.
            this["ObjectID"] = EMFXmlWriter.GetBits3(Flags, 0, 8);
            enCombineMode CM = (enCombineMode)EMFXmlWriter.GetBits3(Flags, 8, 4);
            this.AddEnumAttribute("CM", CM);
        }

        /// <summary>
        /// Specifies whether to write PDF.
        /// </summary>
        /// <returns>True if to make PDF, else false.</returns>
        protected override bool WritePDF()
        {
            return false;
        }
    }
}
