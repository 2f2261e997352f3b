/*
 * Reads a mono brush's index, usage and bitmap offsets, then decodes the bitmap with GetBitmap.
 * When a bitmap comes back, its encoded bytes are kept under ImageBytes. WritePDF returns false
 * and registers nothing.
 */
using System.Drawing;
using GarsaNex.PAW.EmfParser.EmfObjects;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
  class EMR_CREATEMONOBRUSH : EmRecord
  {
    public EMR_CREATEMONOBRUSH(EMFXmlWriter parent) : base(parent)
    {
      // Unlike the other brush records, the index and usage are read as signed integers.
      this["ihBrush"] = GetInt32();
      enDIBColors usage = (enDIBColors)GetInt32();
      uint offBmi = GetUINT32();
      uint cbBmi = GetUINT32();
      uint offBits = GetUINT32();
      uint cbBits = GetUINT32();
      AddEnumAttribute("Usage", usage);
      this["offBmi"] = offBmi;
      this["cbBmi"] = cbBmi;
      this["offBits"] = offBits;
      this["cbBits"] = cbBits;
      Bitmap b = GetBitmap(usage, offBmi, cbBmi, offBits, cbBits);
      if (b != null)
      {
        this["ImageBytes"] = GetImageBytes (b);
        try
        {
          b?.Dispose();
        }
        catch
        {
        }
      }
    }

    protected override bool WritePDF()
    {
      return false;
    }
  }
}
