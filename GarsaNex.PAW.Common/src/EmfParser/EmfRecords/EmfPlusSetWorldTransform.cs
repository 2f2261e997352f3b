/*
 * Reads an EMF+ transform matrix and sets it as GSObject's current transform, skipping the call
 * when the matrix already equals CTM.
 */
using GarsaNex.PAW.EmfParser.EmfObjects;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
  class EmfPlusSetWorldTransform : EmRecord
  {
    public EmfPlusSetWorldTransform (EMFXmlWriter parent): base (parent)
    {
      this ["MatrixData"] = new EmfPlusTransformMatrix (this, "MatrixData");
    }

    protected override bool WritePDF ()
    {
      EmfPlusTransformMatrix mat = this ["MatrixData"] as EmfPlusTransformMatrix;
      if (mat.Matrix.Equals (GSObject.CTM))
        return true;
      GSObject.SetCTM (mat.Matrix);
      return true;
    }
  }
}
