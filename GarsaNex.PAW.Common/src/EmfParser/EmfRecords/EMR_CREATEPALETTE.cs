/*
 * Reads a palette index and its LogPalette, and at draw time registers the palette with GSObject
 * under that index, yet WritePDF returns false.
 */
using GarsaNex.PAW.EmfParser.EmfObjects;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
  class EMR_CREATEPALETTE : EmRecord
  {
    public EMR_CREATEPALETTE(EMFXmlWriter parent) : base(parent)
    {
      this["ihPal"] = GetUINT32();
      this["LogPalette"] = new LogPalette((EMFXmlWriter)this, "LogPalette");
    }

    protected override bool WritePDF()
    {
      GSObject.AddMetaObject(GetUINT32Attribute("ihPal"), this["LogPalette"] as EmBaseObject, false);
      return false;
    }
  }
}
