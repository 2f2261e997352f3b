/*
 * Reads the excluded clip rectangle under the key Clip, but draws nothing and returns false.
 */
using GarsaNex.PAW.EmfParser.EmfObjects;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
  class EMR_EXCLUDECLIPRECT : EmRecord
  {
    public EMR_EXCLUDECLIPRECT(EMFXmlWriter parent) : base(parent)
    {
      this["Clip"] = new RectL(this,"Bounds");
    }

    protected override bool WritePDF()
    {
      return false;
    }
  }
}
