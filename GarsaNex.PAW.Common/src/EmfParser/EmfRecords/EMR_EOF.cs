/*
 * Reads the final record's palette entries and its trailing size field.
 */
using GarsaNex.PAW.EmfParser.EmfObjects;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
  class EMR_EOF : EmRecord
  {
    public EMR_EOF(EMFXmlWriter parent) : base(parent)
    {
      int nPalEntries = GetInt32();
      this["nPalEntries"] = nPalEntries;
      int offPalEntries = GetInt32();
      this["offPalEntries"] = offPalEntries;
      // The palette offset is shifted by 8 onto the buffer. With zero entries the loop is simply
      // skipped.
      Position = offPalEntries - 8;
      for (int i = 0; i < nPalEntries; i++)
      {
        string p = "PaletteEntries" + i;
        this[p] = new LogPaletteEntry(this, p);
      }
      // SizeLast is always read from the last four data bytes, whatever the palette held.
      Position = DataSize - 4;
      this["SizeLast"] = GetInt32();
    }

    protected override bool WritePDF()
    {
      return true;
    }
  }
}
