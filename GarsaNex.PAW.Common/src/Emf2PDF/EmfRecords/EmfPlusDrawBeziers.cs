/*
 * Parses a Bézier record into a flag-selected point type and a counted list of points stored as
 * PointData0, PointData1 and so on. On output it selects the referenced object and replays the
 * points as a path: a move to the first point, one cubic curve for each following group of three
 * points, and a final stroke.
 */
using System;

using GarsaNex.PAW.Emf2PDF;
using GarsaNex.PAW.Emf2PDF.EmfObjects;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
  class EmfPlusDrawBeziers : EmRecord
  {
    public EmfPlusDrawBeziers(GarsaNex.PAW.Emf2PDF.EMFXmlWriter parent)
      : base(parent)
    {
      UInt32 flgC = EMFXmlWriter.GetBits3(this.Flags, 14, 1);
      bool C = flgC == 1;
      this["C"] = C;

      UInt32 flgP = EMFXmlWriter.GetBits3(this.Flags, 11, 1);
      bool P = flgP == 1;
      this["P"] = P;

      this["ObjectID"] = EMFXmlWriter.GetBits3(this.Flags, 0, 8);
      UInt32 count = this.GetUINT32();
      this["Count"] = count;

      for (int i = 0; i < count; i++)
      {
        string pointName = "PointData" + i.ToString();
        // P wins over C: when P is set, every point is read as EmfPlusPointR whatever C holds.
        if (P)
        {
          this[pointName] = new EmfPlusPointR(this, pointName);
        }
        else
        {
          if (C)
          {
            this[pointName] = new EmfPlusPoint(this, pointName);
          }
          else
          {
            this[pointName] = new EmfPlusPointF(this, pointName);
          }
        }

      }
    }

    protected override bool WritePDF()
    {
      this.GSObject.SelectMetaObject(this.GetUINT32Attribute("ObjectID"), true);
      UInt32 count = this.GetUINT32Attribute("Count");
      for (int i = 0; i < count; i++)
      {
        string pointName = "PointData" + i.ToString();
        PointBase p = this[pointName] as PointBase;
        if (i == 0)
        {
          this.GSObject.MoveTo(p.X, p.Y);
        }
        else
        {
          string pointNameE = "PointData" + (i + 1).ToString();
          string pointNameU = "PointData" + (i + 2).ToString();
          PointBase pe = this[pointNameE] as PointBase;
          PointBase pu = this[pointNameU] as PointBase;
          this.GSObject.CurveTo(p.X, p.Y, pe.X, pe.Y, pu.X, pu.Y);
          // Together with the loop's own increment this moves i on by three; for Count 7 the
          // curves use points 1–3 and 4–6, and the loop ends at 7.
          i = i + 2;      
        }
      }

      this.GSObject.Strock();
      return true;
    }
  }
}
