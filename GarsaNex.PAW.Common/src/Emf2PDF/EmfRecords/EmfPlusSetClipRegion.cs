/*
 * Reads a region ID and a combine mode; WritePDF looks the region up but applies no clip.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;
using System;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EmfPlusSetClipRegion : EmRecord
    {
        public EmfPlusSetClipRegion(EMFXmlWriter parent)
            : base(parent)
        {
            this["ObjectID"] = (uint)EMFXmlWriter.GetBits3(Flags, 0, 8);
            enCombineMode CM = (enCombineMode)EMFXmlWriter.GetBits3(Flags, 8, 4);
            this.AddEnumAttribute("CM", CM);
        }

        /// <summary>
        /// Specifies whether to write PDF.
        /// </summary>
        /// <returns>True if to make PDF, else false.</returns>
        protected override bool WritePDF()
        {
            bool result = true;
            // The looked-up object is discarded and the method returns true.
            GSObject.GetMetaObject(GetUINT32Attribute("ObjectID"), true);
            return result;
        }
    }
}
