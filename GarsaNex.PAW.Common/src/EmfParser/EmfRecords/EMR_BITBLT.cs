/*
 * Parses a bit-block-transfer record and keeps the encoded source bitmap under ImageBytes when one
 * is present. WritePDF draws that image scaled into the transformed destination rectangle. Without
 * an image, it fills the destination with the current fill, unless the raster operation is
 * PSDPSAOXXN or IsSkipRecord rejects the area. Outside templates, drawn output is closed with
 * EndTag.
 */
using System;
using System.Drawing;
using iTextSharp.text.pdf;
using GarsaNex.PAW.EmfParser.EmfObjects;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
  class EMR_BITBLT : EmRecord
  {
    public EMR_BITBLT(EMFXmlWriter parent) : base(parent)
    {
      this["Bounds"] = new RectL(this, "Bounds");
      this["xDest"] = GetInt32();
      this["yDest"] = GetInt32();
      this["cxDest"] = GetInt32();
      this["cyDest"] = GetInt32();
      AddEnumAttribute("BitBltRasterOperation", (enTernaryRasterOperation)GetBits3(GetInt32(), 0, 8));
      int xSrc, ySrc;
      this["xSrc"] = xSrc = GetInt32();
      this["ySrc"] = ySrc = GetInt32();
      this["XformSrc"] = new XForm(this, "XformSrc");
      this["BkColorSrc"] = new ColorRef(this, "BkColorSrc");
      enDIBColors usageSrc = (enDIBColors)GetUINT32() ;
      AddEnumAttribute("UsageSrc", usageSrc);
      uint offBmiSrc, cbBmiSrc, offBitsSrc, cbBitsSrc;
      this["offBmiSrc"] = offBmiSrc = GetUINT32();
      this["cbBmiSrc"] = cbBmiSrc = GetUINT32();
      this["offBitsSrc"] = offBitsSrc = GetUINT32();
      this["cbBitsSrc"] = cbBitsSrc = GetUINT32();
      // GetBitmap can return null, in which case ImageBytes stays unset and WritePDF takes the
      // rectangle-fill path.
      Bitmap b = GetBitmap(usageSrc, offBmiSrc, cbBmiSrc, offBitsSrc, cbBitsSrc);
      if (b != null)
      {
        this["ImageBytes"] = GetImageBytes (b);
        try
        {
          b?.Dispose();
        }
        catch
        {
        }
      }
    }

    protected override bool WritePDF()
    {
      if (this["ImageBytes"] == null)
      {
        string brsop = this["BitBltRasterOperation"].ToString();
        // This raster operation counts as handled but draws nothing, and returns before any tag is
        // opened or closed.
        if (brsop == "PSDPSAOXXN")
          return true;
        float x = GetInt32Attribute("xDest");
        float y = GetInt32Attribute("yDest");
        float x2 = x + GetInt32Attribute("cxDest");
        float y2 = y + GetInt32Attribute("cyDest");
        // Areas that IsSkipRecord reports as inside a form tag are left undrawn, again without a
        // tag.
        if (!(CB is PdfTemplate) &&
            this.IsSkipRecord(x, y, x2, y2))
          return true;

        if (!(CB is PdfTemplate))
          TagAt(x, y, x2, y2);
        GSObject.Rectangle(x, y, x2, y2);
        GSObject.Fill();
      }
      else
      {
        float xDest = GetInt32Attribute("xDest");
        float yDest = GetInt32Attribute("yDest");
        float cxDest = GetInt32Attribute("cxDest");
        float cyDest = GetInt32Attribute("cyDest");
        TagAt(xDest, yDest);
        float xEnd = xDest + cxDest;
        float yEnd = yDest + cyDest;
        // Size is recomputed after transforming both corners. For example, xDest 100 and cxDest 50
        // under a pure 0.5 scale give corners at 50 and 75, so the width is 25.
        GSObject.Transform(ref xDest, ref yDest);
        GSObject.Transform(ref xEnd, ref yEnd);
        cxDest = Math.Abs(xEnd - xDest);
        cyDest = Math.Abs(yEnd - yDest);
        iTextSharp.text.Image image = PDF.GetImage(this["ImageBytes"] as byte[]);
        // The image is placed with its lower edge at the transformed yDest minus the transformed
        // height.
        if (CB != OW.DirectContent)
          CB.AddImage(image, cxDest, 0f, 0f, cyDest, xDest, yDest - cyDest);
        else
          OW.AddImage(image, cxDest, 0f, 0f, cyDest, xDest, yDest - cyDest);
      }
      if (!(CB is PdfTemplate))
        EndTag();

      return true;
    }
  }
}
