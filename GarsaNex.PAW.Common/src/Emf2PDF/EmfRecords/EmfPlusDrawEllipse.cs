/*
 * Parses an ellipse record into an object id and a bounding rectangle. On output it draws the
 * ellipse as four cubic Bézier curves through the midpoints of the rectangle's sides, then closes
 * the path and strokes it.
 */
using System;

using GarsaNex.PAW.Emf2PDF;
using GarsaNex.PAW.Emf2PDF.EmfObjects;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
  class EmfPlusDrawEllipse : EmRecord
  {
    public EmfPlusDrawEllipse(GarsaNex.PAW.Emf2PDF.EMFXmlWriter parent)
      : base(parent)
    {
      UInt32 flgC = EMFXmlWriter.GetBits3(this.Flags, 14, 1);
      bool c = flgC == 1;
      this["C"] = c;
      this["ObjectID"] = (UInt32)EMFXmlWriter.GetBits3(this.Flags, 0, 8);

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
      // The path starts at the middle of the left side and runs through the midpoints at Y1, X2
      // and Y2 before returning. Each control point sits 0.2236 of the width or height in from a
      // corner. For X1=0, Y1=0, width 100 and height 60, the first curve goes from (0,30) via
      // (0,13.416) and (22.36,0) to (50,0).
      float x1 = smb.X1;
      float y1 = smb.Y1 + smb.Height / 2;

      float x2 = smb.X1;
      float y2 = smb.Y1 + smb.Height * 0.2236F;

      float x3 = smb.X1 + smb.Width * 0.2236F;
      float y3 = smb.Y1;
      
      float x4 = smb.X1 + smb.Width / 2;
      float y4 = smb.Y1;
      this.GSObject.MoveTo(x1, y1);
      this.GSObject.CurveTo(x2, y2, x3, y3, x4, y4);
      x2 = smb.X2 - smb.Width * 0.2236F;
      y2 = smb.Y1;

      x3 = smb.X2;
      y3 = smb.Y1 + smb.Height * 0.2236F;

      x4 = smb.X2;
      y4 = smb.Y1 + smb.Height / 2;
      this.GSObject.CurveTo(x2, y2, x3, y3, x4, y4);

      x2 = smb.X2;
      y2 = smb.Y2 - smb.Height * 0.2236F;

      x3 = smb.X2 - smb.Width * 0.2236F;
      y3 = smb.Y2;

      x4 = smb.X1 + smb.Width / 2;
      y4 = smb.Y2;
      this.GSObject.CurveTo(x2, y2, x3, y3, x4, y4);

      x2 = smb.X1 + smb.Width * 0.2236F;
      y2 = smb.Y2;

      x3 = smb.X1;
      y3 = smb.Y2 - smb.Height * 0.2236F;

      x4 = smb.X1;
      y4 = smb.Y1 + smb.Height / 2;
      this.GSObject.CurveTo(x2, y2, x3, y3, x4, y4);
      // The path is closed and stroked with whatever object was selected above.
      this.GSObject.ClosePath();
      this.GSObject.Strock();

      return true;
    }
  }
}
