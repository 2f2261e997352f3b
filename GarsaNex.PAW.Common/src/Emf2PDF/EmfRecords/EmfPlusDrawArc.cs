/*
 * Parses an arc record into an object id, start and sweep angles and a bounding rectangle, then on
 * output selects that object, adds the arc inside the rectangle and strokes it.
 */
using System;

using GarsaNex.PAW.Emf2PDF;
using GarsaNex.PAW.Emf2PDF.EmfObjects;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
  class EmfPlusDrawArc : EmRecord
  {
    public EmfPlusDrawArc(GarsaNex.PAW.Emf2PDF.EMFXmlWriter parent)
      : base(parent)
    {
      UInt32 flgC = EMFXmlWriter.GetBits3(this.Flags, 14, 1);
      bool c = flgC == 1;
      this["C"] = c;

      this["ObjectID"] = (UInt32)EMFXmlWriter.GetBits3(this.Flags, 0, 8);
      this["StartAngle"] = this.GetFloat();
      this["SweepAngle"] = this.GetFloat();      

      // With the C flag set the rectangle is read as EmfPlusRect, otherwise as EmfPlusRectF;
      // WritePDF relies only on the corners they share through RectBase.
      if (c)
      {
        this["RectData"] = new EmfPlusRect(this, "RectData");
      }
      else
      {
        this["RectData"] = new EmfPlusRectF(this, "RectData");
      }
    }

    protected override bool WritePDF()
    {
      this.GSObject.SelectMetaObject(this.GetUINT32Attribute("ObjectID"), true);
      RectBase smb = (RectBase)this["RectData"];
      float sa = this.GetFloatAttribute("StartAngle");
      float oa = this.GetFloatAttribute("SweepAngle");      
      this.GSObject.Arc(smb.X1, smb.Y1, smb.X2, smb.Y2, sa, oa);
      this.GSObject.Strock();
      return true;
    }
  }
}
