/*
 * Parses a stretch-blit record field by field in file order: bounds, destination rectangle, raster
 * operation, source origin, source transform, background color, color usage, bitmap offsets and
 * sizes, and source size. WritePDF returns false, so nothing is drawn.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;
using static GarsaNex.PAW.Emf2PDF.EmfObjects.XForm;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
  class EMR_STRETCHBLT : EmRecord
  {

    public EMR_STRETCHBLT(EMFXmlWriter parent) : base(parent)
    {

      // Bounds
      this["Bounds"] = new RectL(this, "Bounds");
      this["xDest"] = GetInt32();
      this["yDest"] = GetInt32();
      this["cxDest"] = GetInt32();
      this["cyDest"] = GetInt32();
      // The raster operation keeps the 8-bit field at offset 0 of its 32-bit value, taken with
      // GetBits3.
      AddEnumAttribute("BitBltRasterOperation", (enTernaryRasterOperation)GetBits3(GetInt32(), 0, 8));
      this["xSrc"] = GetInt32();
      this["ySrc"] = GetInt32();
      this["XformSrc"] = new XForm(this, "XformSrc");
      this["BkColorSrc"] = new EmfObjects.ColorRef(this, "BkColorSrc");
      AddEnumAttribute("UsageSrc", (enDIBColors)GetInt32());
      uint offBmiSrc = GetUINT32();
      this["offBmiSrc"] = offBmiSrc;
      uint cbBmiSrc = GetUINT32();
      this["cbBmiSrc"] = cbBmiSrc;
      uint offBitsSrc = GetUINT32();
      this["offBitsSrc"] = offBitsSrc;
      uint cbBitsSrc = GetUINT32();
      this["cbBitsSrc"] = cbBitsSrc;
      this["cxSrc"] = GetInt32();
      this["cySrc"] = GetInt32();

      // When the record has a bitmap header or bits, Position is moved to offBitsSrc; both
      // branches set the same target.
      if (cbBmiSrc > 0)
      {
        Position = (int)offBitsSrc;
      }
      if (cbBitsSrc > 0)
      {
        Position = (int)offBitsSrc;
      }

    }

    protected override bool WritePDF()
    {
      return false;
    }
  }


}
