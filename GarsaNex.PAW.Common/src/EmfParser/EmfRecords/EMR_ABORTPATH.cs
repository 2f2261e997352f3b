/*
 * Handles an abort-path record by drawing nothing and only resetting the shared text rendering
 * mode back to plain fill.
 */
using iTextSharp.text.pdf;
using GarsaNex.PAW.EmfParser.EmfObjects;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
  class EMR_ABORTPATH : EmRecord
  {
    public EMR_ABORTPATH(EMFXmlWriter parent) : base(parent)
    {
    }

    protected override bool WritePDF()
    {
      GSObject.textRenderingMode = PdfContentByte.TEXT_RENDER_MODE_FILL;
      return true;
    }
  }
}
