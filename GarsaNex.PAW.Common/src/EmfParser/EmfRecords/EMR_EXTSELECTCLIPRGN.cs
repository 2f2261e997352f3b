/*
 * Reads a clip-region record and applies its region through RegionData.SelectRegion when drawn.
 */
using GarsaNex.PAW.EmfParser.EmfObjects;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
  class EMR_EXTSELECTCLIPRGN : EmRecord
  {
    public EMR_EXTSELECTCLIPRGN(EMFXmlWriter parent) : base(parent)
    {
      this["RgnDataSize"] = GetUINT32();
      enRegionMode regionMode = (enRegionMode)GetInt32();
      AddEnumAttribute("RegionMode", regionMode);
      // RGN_COPY records get no RgnData. WritePDF returns true early for RegionModeID 5, which is
      // RGN_COPY in the enum below.
      if (regionMode != enRegionMode.RGN_COPY)
        this["RgnData"] = new RegionData(this, "RgnData");
    }

    protected override bool WritePDF()
    {
      if (GetInt32Attribute("RegionModeID") == 5)
        return true;
      return (this["RgnData"] as RegionData).SelectRegion(); 
    }

    private enum enRegionMode
    {
      RGN_AND = 1,
      RGN_OR,
      RGN_XOR,
      RGN_DIFF,
      RGN_COPY
    }
  }
}
