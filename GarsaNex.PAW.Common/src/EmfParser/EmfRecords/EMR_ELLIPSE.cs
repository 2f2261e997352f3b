using iTextSharp.text.pdf;
using GarsaNex.PAW.EmfParser.EmfObjects;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
  class EMR_ELLIPSE : EmRecord
  {
    public EMR_ELLIPSE(EMFXmlWriter parent) : base(parent)
    {
      this["Box"] = new RectL(this, "Box");
    }

    protected override bool WritePDF()
    {
      RectL box = this["Box"] as RectL;
      //  x0,y0+h/2
      //  x0,y0+0.2236h 		x0+0.2236w,y0			x0+w/2,y0 		
      //  x0+0.7764w,y0			x0+w,y0+0.2236h		x0+w,y0+h/2
      //  x0+w,y0+0.7764h		x0+0.7764w,y0+h		x0+w/2,y0+h
      //  x0+0.2236w,y0+h		x0,y0+0.7764h		x0,y0+h/2

      // starting Point
      float x1 = box.X1;
      // For a 100 by 60 box at (0,0) the start is (0,30).
      float y1 = box.Y1 + box.Height / 2;
      // Curve Paar 1
      float x2 = box.X1;
      float y2 = box.Y1 + 0.2236f * box.Height;
      // Same box: the first control points are (0,13.416) and (22.36,0), ending at (50,0).
      float x3 = box.X1 + 0.2236f * box.Width;
      float y3 = box.Y1;
      // Endpoint oben in der Mitte
      float x4 = box.X1 + box.Width / 2;
      float y4 = box.Y1;
      // Each curve ends on the midpoint of the next edge: top, right, bottom, then back to the
      // left start.
      GSObject.MoveTo(x1, y1);
      GSObject.CurveTo(x2, y2, x3, y3, x4, y4);
      // Curve Paar 2
      x2 = box.X2 - 0.2236f * box.Width;
      y2 = box.Y1;
      x3 = box.X2;
      y3 = box.Y1 + 0.2236f * box.Height;
      // Endpoint rechts in der Mitte
      float x5 = box.X2;
      float y5 = box.Y1 + box.Height / 2;
      GSObject.CurveTo(x2, y2, x3, y3, x5, y5);
      // Curve Paar 3
      x2 = box.X2;
      y2 = box.Y2 - 0.2236f * box.Height;
      x3 = box.X2 - 0.2236f * box.Width;
      y3 = box.Y2;
      // Endpoint unten in der Mitte
      float x6 = box.X1 + box.Width / 2;
      float y6 = box.Y2;
      GSObject.CurveTo(x2, y2, x3, y3, x6, y6);
      // Curve Paar 4
      x2 = box.X1 + 0.2236f * box.Width;
      y2 = box.Y2;
      x3 = box.X1;
      y3 = box.Y2 - 0.2236f * box.Height;
      // Endpoint links in der Mitte
      float x7 = box.X1;
      float y7 = box.Y1 + box.Height / 2;
      GSObject.CurveTo(x2, y2, x3, y3, x7, y7);

      // Closing joins the last curve to the start so the outline has no gap.
      GSObject.ClosePath();

      GSObject.Strock();
      return true;
    }
  }
}
