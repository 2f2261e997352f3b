/*
 * Reads an alpha-blend record's destination, blend bytes, source header and pixel data in the
 * constructor. It builds a System.Drawing bitmap from the pixels and keeps the encoded bytes under
 * ImageBytes. WritePDF later draws those bytes as an image stretched over the transformed Bounds
 * rectangle.
 */
using iTextSharp.text.pdf;
using GarsaNex.PAW.EmfParser.EmfObjects;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
  class EMR_ALPHABLEND : EmRecord
  {
    public EMR_ALPHABLEND(EMFXmlWriter parent) : base(parent)
    {
      this["Bounds"] = new RectL(this, "Bounds");
      this["xDest"] = GetInt32();
      this["yDest"] = GetInt32();
      this["cxDest"] = GetInt32();
      this["cyDest"] = GetInt32();
      // The four blend bytes must be read in this order, between cyDest and xSrc, so that every
      // later field lines up.
      object oBlend = GetByte();
      this["BlendOperation"] = oBlend;
      object oBlend2 = GetByte();
      this["BlendFlags"] = oBlend2;
      object oBlend3 = GetByte();
      this["SrcConstantAlpha"] = oBlend3;
      object oAlphaFormat = GetByte();
      this["AlphaFormat"] = oAlphaFormat;

      int xSrc, ySrc;
      this["xSrc"] = xSrc = GetInt32();
      this["ySrc"] = ySrc = GetInt32();
      this["XformSrc"] = new XForm(this, "XformSrc");
      this["BkColorSrc"] = new ColorRef(this, "BkColorSrc");
      enDIBColors usageSrc = (enDIBColors)GetUINT32();
      AddEnumAttribute("UsageSrc", usageSrc);

      uint offBmiSrc, cbBmiSrc, offBitsSrc, cbBitsSrc;
      this["offBmiSrc"] = offBmiSrc = GetUINT32();
      this["cbBmiSrc"] = cbBmiSrc = GetUINT32();
      this["offBitsSrc"] = offBitsSrc = GetUINT32();
      this["cbBitsSrc"] = cbBitsSrc = GetUINT32();
      int cxSrc, cySrc;
      this["cxSrc"] = cxSrc = GetInt32();
      this["cySrc"] = cySrc = GetInt32();

      // Record offsets are moved onto the read buffer by subtracting 8. The same shift is used for
      // offBitsSrc below and in EMR_EOF.
      Position = (int)offBmiSrc - 8;
      Win32.BITMAPINFOHEADER bi = (Win32.BITMAPINFOHEADER)GetStruct(typeof(Win32.BITMAPINFOHEADER));
      PixelFormat pixelFormat = PixelFormat.Format24bppRgb;
      // Any bit count other than 4, 8, 16, 24 or 32 throws NotSupportedException, which aborts
      // construction of the record.
      switch (bi.biBitCount)
      {
        case 24:
          pixelFormat = PixelFormat.Format24bppRgb;
          break;
        case 8:
          pixelFormat = PixelFormat.Format8bppIndexed;
          break;
        case 16:
          pixelFormat = PixelFormat.Format16bppRgb555;
          break;
        case 32:
          pixelFormat = PixelFormat.Format32bppArgb;
          break;
        case 4:
          pixelFormat = PixelFormat.Format4bppIndexed;
          break;
        default:
          throw new NotSupportedException();
      }
      Bitmap b = new Bitmap(bi.biWidth, Math.Abs(bi.biHeight), pixelFormat);
      BitmapData bd = b.LockBits(new Rectangle(0, 0, bi.biWidth, Math.Abs(bi.biHeight)), ImageLockMode.ReadWrite, pixelFormat);
      // The copy is capped at the locked buffer size, which is stride times rows. For example, a
      // 10x5 24-bit image has a stride of 32 (30 rounded up to a multiple of 4), so at most 160
      // bytes are copied even if cbBitsSrc is larger.
      long bitmapBufferSize = (long)Math.Abs(bd.Stride) * Math.Abs(bi.biHeight);
      long copyLength = Math.Min((long)cbBitsSrc, bitmapBufferSize);
      Marshal.Copy(DataArray, (int)offBitsSrc - 8, bd.Scan0, (int)copyLength);
      b.UnlockBits(bd);
      // A positive biHeight means the rows are stored bottom-up. A 180 degree turn plus an X flip
      // equals a vertical flip, which puts the first row on top.
      if (bi.biHeight > 0)
        b.RotateFlip(RotateFlipType.Rotate180FlipX);
      this["ImageBytes"] = GetImageBytes(b);
      try
      {
        b?.Dispose();
      }
      catch
      {
      }
    }

    protected override bool WritePDF()
    {
      // Both Bounds corners are transformed. The image is then sized by their absolute differences
      // and placed at the smaller corner, so swapped or mirrored corners still give a positive
      // width and height.
      iTextSharp.text.Image image = PDF.GetImage(this["ImageBytes"] as byte[]);
      RectL bounds = this["Bounds"] as RectL;
      float x1 = bounds.X1;
      float y1 = bounds.Y1;
      float x2 = bounds.X2;
      float y2 = bounds.Y2;
      GSObject.Transform(ref x1, ref y1);
      GSObject.Transform(ref x2, ref y2);
      image.SetAbsolutePosition(0f, 0f);
      // Output goes to CB when CB is not the direct content, and otherwise through OW.
      if (CB != OW.DirectContent)
        CB.AddImage(image, Math.Abs(x2 - x1), 0f, 0f, Math.Abs(y2 - y1), Math.Min(x1, x2), Math.Min(y1, y2));
      else
        OW.AddImage(image, Math.Abs(x2 - x1), 0f, 0f, Math.Abs(y2 - y1), Math.Min(x1, x2), Math.Min(y1, y2));
      return true;
    }
  }
}
