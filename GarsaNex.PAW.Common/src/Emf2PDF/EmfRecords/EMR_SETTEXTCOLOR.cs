/*
 * Reads a COLORREF and, when written, sets the shared state's current text color from its red,
 * green and blue channels.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;
using System.Drawing;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
  internal class EMR_SETTEXTCOLOR : EmRecord
  {
    public EMR_SETTEXTCOLOR(EMFXmlWriter parent) : base(parent)
    {
      this["Color"] = new ColorRef(this, "Color");
    }

    protected override bool WritePDF()
    {
      ColorRef cl = this["Color"] as ColorRef;
      GSObject.CurrentTextColor= new iTextSharp.text.Color(cl.R, cl.G, cl.B);
      return true;
    }
  }
}
