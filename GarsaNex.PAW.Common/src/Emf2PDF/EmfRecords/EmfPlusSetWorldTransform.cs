/*
 * Reads a transform matrix and, in WritePDF, makes it the current transformation matrix unless it
 * already equals the current one.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;
using System;
using System.Diagnostics.Contracts;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EmfPlusSetWorldTransform : EmRecord
    {
        public EmfPlusSetWorldTransform(EMFXmlWriter parent)
            : base(parent)
        {
            this["MatrixData"] = new EmfPlusTransformMatrix(this, "MatrixData");
        }

        /// <summary>
        /// Specifies whether to write PDF.
        /// </summary>
        /// <returns>True if to make PDF, else false.</returns>
        protected override bool WritePDF()
        {
            EmfPlusTransformMatrix trans = this["MatrixData"] as EmfPlusTransformMatrix;
            // Whether the matrix counts as equal depends on the matrix type's Equals.
            if (trans.Matrix.Equals(GSObject.CTM)) 
            {
                return true;
            }
            GSObject.SetCTM(trans.Matrix);
            return true;
        }
    }
}
