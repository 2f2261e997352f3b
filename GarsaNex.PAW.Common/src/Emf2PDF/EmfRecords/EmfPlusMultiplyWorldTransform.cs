/*
 * Reads a transform matrix and an order flag from a world-transform multiply record, then combines
 * that matrix with the graphics state's current matrix when written to PDF.
 */
using System;
using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.Emf2PDF.EmfObjects;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EmfPlusMultiplyWorldTransform : EmRecord
    {
        public EmfPlusMultiplyWorldTransform(EMFXmlWriter parent)
            : base(parent)
        {
            // Bit 13 of Flags becomes A, which picks the multiplication order at write time.
            this["A"] = EMFXmlWriter.GetBits3(Flags, 13, 1) == 1;
            this["MatrixData"] = new EmfPlusTransformMatrix(this, "MatrixData");
        }

        protected override bool WritePDF()
        {
            Matrix m = (this["MatrixData"] as EmfPlusTransformMatrix).Matrix;
            // A set: post-multiplied; A clear: pre-multiplied.
            if (GetBoolAttribute("A"))
                GSObject.ContactMatrix(m);
            else
                GSObject.CTM = m * GSObject.CTM;
            return true;
        }
    }
}
