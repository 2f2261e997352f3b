/*
 * Reads a brush index and its LogBrushEx. At draw time it registers the brush with GSObject under
 * that index, from which EMR_DELETEOBJECT can remove it.
 */
using GarsaNex.PAW.EmfParser.EmfObjects;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
  class EMR_CREATEBRUSHINDIRECT : EmRecord
  {
    public EMR_CREATEBRUSHINDIRECT(EMFXmlWriter parent) : base(parent)
    {
      this["ihBrush"] = GetUINT32();
      this["LogBrush"] = new LogBrushEx(this, "LogBrush");
    }

    protected override bool WritePDF()
    {
      GSObject.AddMetaObject(GetUINT32Attribute("ihBrush"), this["LogBrush"] as LogBrushEx, false);
      return true;
    }
  }
}
