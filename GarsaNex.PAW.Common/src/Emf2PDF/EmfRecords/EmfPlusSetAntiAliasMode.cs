using System;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EmfPlusSetAntiAliasMode : EmRecord
    {
        public EmfPlusSetAntiAliasMode(EMFXmlWriter parent)
            : base(parent)
        {
            // Bit 0 holds the antialias flag and bits 1-7 the smoothing mode. Nothing reaches the
            // PDF.
            int aa = EMFXmlWriter.GetBits3(Flags, 0, 1);
            this["A"] = aa;
            enSmoothingMode sm = (enSmoothingMode)EMFXmlWriter.GetBits3(Flags, 1, 7);
            this["SmoothingMode"] = sm;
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
