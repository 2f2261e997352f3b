/*
 * Reads a pen index and its LogPen, and at draw time registers the pen with GSObject under that
 * index, returning true.
 */
using GarsaNex.PAW.EmfParser.EmfObjects;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
  class EMR_CREATEPEN : EmRecord
  {
    public EMR_CREATEPEN(EMFXmlWriter parent) : base(parent)
    {
      this["ihPen"] = GetUINT32();
      this["LogPen"] = new LogPen(this, "LogPen");
    }

    protected override bool WritePDF()
    {
      GSObject.AddMetaObject(GetUINT32Attribute("ihPen"), this["LogPen"] as EmBaseObject, false);
      return true;
    }
  }
}
