using GarsaNex.PAW.Emf2PDF.EmfObjects;
using System;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EmfPlusSetCompositingQuality : EmRecord
    {
        public EmfPlusSetCompositingQuality(EMFXmlWriter parent)
            : base(parent)
        {
             // The quality value sits in the low 8 bits of Flags. WritePDF returns false, so
             // nothing reaches the PDF.
             this["PixelOffsetMode"] = (enCompositingQuality)EMFXmlWriter.GetBits3(Flags, 0, 8);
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
