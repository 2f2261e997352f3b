using iTextSharp.text.pdf;
using GarsaNex.PAW.EmfParser.EmfObjects;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
  class EMR_BEGINPATH : EmRecord
  {
    public EMR_BEGINPATH(EMFXmlWriter parent) : base(parent)
    {
    }

    protected override bool WritePDF()
    {
      GSObject.textRenderingMode = PdfContentByte.TEXT_RENDER_MODE_STROKE;
      // Text in a path is outlined at a DPI-scaled width, e.g. 75/96 = 0.78125 at 96 DPI.
      GSObject.SetLineWidth(75f / GSObject.LogicalDpiX);
      return true;
    }
  }
}
