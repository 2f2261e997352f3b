using GarsaNex.PAW.Emf2PDF.EmfObjects;
using System;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EmfPlusSetPixelOffsetMode : EmRecord
    {
        public EmfPlusSetPixelOffsetMode(EMFXmlWriter parent)
            : base(parent)
        {
            // The mode sits in the low 8 bits of Flags. It is stored but not written to the PDF.
            this["PixelOffsetMode"] = (enPixelOffsetMode)EMFXmlWriter.GetBits3(Flags, 0, 8);
        }

        /// <summary>
        /// Specifies whether to write PDF.
        /// </summary>
        /// <returns>True if to make PDF, else false.</returns>
        protected override bool WritePDF()
        {
            return true;
        }
    }
}
