/*
 * Ends a path by resetting the shared text rendering mode to fill, undoing the stroke mode set by
 * EMR_BEGINPATH.
 */
using iTextSharp.text.pdf;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
  class EMR_ENDPATH : EmRecord
  {
    public EMR_ENDPATH(EMFXmlWriter parent) : base(parent)
    {
    }

    protected override bool WritePDF()
    {
      GSObject.textRenderingMode = PdfContentByte.TEXT_RENDER_MODE_FILL;
      return true;
    }
  }
}
