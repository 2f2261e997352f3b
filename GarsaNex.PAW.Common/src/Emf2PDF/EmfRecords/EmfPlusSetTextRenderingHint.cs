/*
 * Reads a text rendering hint from the low 8 bits of Flags and passes it to SetTextRenderingMode
 * in WritePDF.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;
using System;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EmfPlusSetTextRenderingHint : EmRecord
    {
        public EmfPlusSetTextRenderingHint(EMFXmlWriter parent)
            : base(parent)
        {
            enTextRenderingHint hint = (enTextRenderingHint)EMFXmlWriter.GetBits3(Flags, 0, 8);
            this.AddEnumAttribute("TextRenderingHint", hint);
        }

        protected override bool WritePDF()
        {
            // The hint is read back from "TextRenderingHintID", not from "TextRenderingHint".
            enTextRenderingHint TextRenderingHint = (enTextRenderingHint)GetUINT32Attribute("TextRenderingHintID");
            GSObject.SetTextRenderingMode(TextRenderingHint);
            return true;
        }
    }
}
