/*
 * Reads an EMF+ draw-string record: a brush given either as an inline ARGB color or as an ID, a
 * format ID, a character count, a layout rectangle and the string itself. WritePDF draws nothing
 * and returns false.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;
using System;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EmfPlusDrawString : EmRecord
    {
        public EmfPlusDrawString(EMFXmlWriter parent) : base(parent)
        {
            bool Format15bit = EMFXmlWriter.GetBits3(Flags, 15, 1) == 1;
            this["S"] = Format15bit;

            int ObjectId = (int)EMFXmlWriter.GetBits3(Flags, 0, 8);
            this["ObjectID"] = ObjectId;

            // When bit 15 is set, the brush is an inline ARGB value; otherwise it is a 32-bit ID.
            if (Format15bit==true)
            {
                this["BrushId"] = new EmfPlusARGB(this, "BrushId");
            }
            else
            {
                this["BrushId"] = GetUINT32();
            }

            this["FormatID"] = GetUINT32();
            uint nLength = GetUINT32();
            this["Length"] = nLength;
            this["LayoutRect"] = new EmfPlusRectF(this, "LayoutRect");
            // The string is read last, with the "Length" value passed to GetUnicodeString as its
            // length.
            this["StringData"] = GetUnicodeString((int)nLength);
        }

        protected override bool WritePDF()
        {
 

            return false;
        }
    }
}
