/*
 * Reads a pattern brush's index, colour usage, and bitmap offsets and sizes into attributes only.
 * No bitmap is decoded, and WritePDF returns false without registering anything.
 */
using GarsaNex.PAW.EmfParser.EmfObjects;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
  class EMR_CREATEDIBPATTERNBRUSHPT : EmRecord
  {
    public EMR_CREATEDIBPATTERNBRUSHPT(EMFXmlWriter parent) : base(parent)
    {
      this["ihBrush"] = GetUINT32();
      AddEnumAttribute("Usage", (enDIBColors)GetUINT32());
      uint offBmi,cbBmi,offBits,cbBits;
      this["offBmi"] = offBmi = GetUINT32();
      this["cbBmi"] = cbBmi = GetUINT32();
      this["offBits"] = offBits = GetUINT32();
      this["cbBits"] = cbBits = GetUINT32();
    }

    protected override bool WritePDF()
    {
      return false;
    }
  }
}
