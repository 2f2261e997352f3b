/*
 * Reads a page unit, a scale and one flag bit from an EMF+ page-transform record; WritePDF applies
 * none of them.
 */
using System;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EmfPlusSetPageTransform : EmRecord
    {
        /// <summary>
        /// The values count from 0 in declaration order, so World is 0 and Millimeter is 6.
        /// </summary>
        private enum enUnitType
        {
            UnitTypeWorld,
            UnitTypeDisplay,
            UnitTypePixel,
            UnitTypePoint,
            UnitTypeInch,
            UnitTypeDocument,
            UnitTypeMillimeter
        }

        public EmfPlusSetPageTransform(EMFXmlWriter parent)
            : base(parent)
        {
            this["Post-multipled-CTM"] = EMFXmlWriter.GetBits3(Flags, 13, 1);
            // The low 8 bits of Flags become the unit; values above 6 give an unnamed enum value.
            this["PageUnit"] = (enUnitType)(byte)Flags;
            this["PageScale"] = GetFloat();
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
