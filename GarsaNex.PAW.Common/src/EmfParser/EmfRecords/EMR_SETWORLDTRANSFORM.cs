/*
 * Reads an XForm and at draw time replaces GSObject's current transformation matrix with its
 * Matrix.
 */
using GarsaNex.PAW.EmfParser.EmfObjects;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
  class EMR_SETWORLDTRANSFORM : EmRecord
  {
    public EMR_SETWORLDTRANSFORM(EMFXmlWriter parent) : base(parent)
    {
      this["XForm"] = new XForm (this, "XForm");
    }

    protected override bool WritePDF ()
    {
      GSObject.SetCTM (((XForm)this["XForm"]).Matrix);
      return true;
    }
  }
}
