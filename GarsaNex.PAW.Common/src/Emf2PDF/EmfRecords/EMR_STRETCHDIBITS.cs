/*
 * Decodes a stretch-DIB record into a GDI+ bitmap and draws it into the PDF. The constructor reads
 * the record fields and the BITMAPINFO at its offset, maps the bit count to a pixel format, copies
 * the palette and pixel bytes, and turns bottom-up rows upright. WritePDF crops the source
 * rectangle, resamples it for the output DPI, and places it with a matrix built from the window
 * scale and origin in the shared graphics state, the logical DPI and the current transform.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using iTextSharp.text.pdf;
using GarsaNex.PAW.EmfParser;
using static GarsaNex.PAW.Emf2PDF.EmfObjects.XForm;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EMR_STRETCHDIBITS : EmRecord
    {
        public EMR_STRETCHDIBITS(EMFXmlWriter parent)
            : base(parent)
        {
            this["Bounds"] = new EmfObjects.RectL(this, "Bounds");
            this["xDest"] = GetInt32();
            this["yDest"] = GetInt32();
            int xSrc = GetInt32(); this["xSrc"] = xSrc;
            int ySrc = GetInt32(); this["ySrc"] = ySrc;
            int cxSrc = GetInt32(); this["cxSrc"] = cxSrc;
            int cySrc = GetInt32(); this["cySrc"] = cySrc;
            uint offBmiSrc = GetUINT32(); this["offBmiSrc"] = offBmiSrc;
            uint cbBmiSrc = GetUINT32(); this["cbBmiSrc"] = cbBmiSrc;
            uint offBitsSrc = GetUINT32(); this["offBitsSrc"] = offBitsSrc;
            uint cbBitsSrc = GetUINT32(); this["cbBitsSrc"] = cbBitsSrc;
            AddEnumAttribute("UsageSrc", (enDIBColors)GetUINT32());
            AddEnumAttribute("BitBltRasterOperation", (enTernaryRasterOperation)GetBits3(GetInt32(), 0, 8));
            this["cxDest"] = GetInt32();
            this["cyDest"] = GetInt32();


            // Offsets in the record are shifted by 8 before use as positions in the record data;
            // offBitsSrc gets the same shift when the pixels are copied.
            Position = (int)offBmiSrc - 8;

            Emf2PDF.Win32.BITMAPINFO bmi = GetBITMAPINFO();

            // A negative biHeight marks a top-down DIB; a positive one means rows are stored
            // bottom-up.
            bool FlipY = bmi.bmiHeader.biHeight < 0;

            PixelFormat pixelFormat = PixelFormat.Format24bppRgb;

            // 16 bits map to 5-5-5 RGB and 32 bits to RGB without alpha, matching uncompressed DIB
            // layouts; any bit count not listed throws NotImplementedException.
            switch (bmi.bmiHeader.biBitCount)
            {
                case 1:
                    pixelFormat = PixelFormat.Format1bppIndexed;
                    break;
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
                    pixelFormat = PixelFormat.Format32bppRgb;
                    break;
                case 4:
                    pixelFormat = PixelFormat.Format4bppIndexed;
                    break;
                default:
                    throw new NotImplementedException();
            }


            Bitmap bitmap = new Bitmap(bmi.bmiHeader.biWidth, Math.Abs(bmi.bmiHeader.biHeight), pixelFormat);

            if (null != bmi.bmiColors)
            {
                ColorPalette palette = bitmap.Palette;
                for (int i = 0; i < bmi.bmiColors.Length; i++)
                {
                    // Color.FromArgb with three values gives opaque entries; the reserved byte of
                    // each palette color is not used.
                    palette.Entries[i] = Color.FromArgb(bmi.bmiColors[i].rgbRed, bmi.bmiColors[i].rgbGreen, bmi.bmiColors[i].rgbBlue);
                }
                bitmap.Palette = palette;
            }

            BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bmi.bmiHeader.biWidth, Math.Abs(bmi.bmiHeader.biHeight)), ImageLockMode.ReadWrite, pixelFormat);
            // The copy is capped at the locked buffer's size, computed in long so the product
            // cannot overflow int; e.g. width 100 at 24bpp has stride 300, so height 50 caps it at
            // 15000 bytes. GDI+ strides and DIB rows are both padded to 4 bytes, so rows line up.
            int copyLength = (int)Math.Min((long)cbBitsSrc, (long)Math.Abs(bitmapData.Stride) * bitmapData.Height);
            System.Runtime.InteropServices.Marshal.Copy(DataArray, (int)offBitsSrc - 8, bitmapData.Scan0, copyLength);
            bitmap.UnlockBits(bitmapData);

            // Rotating 180 degrees and then flipping on X equals a vertical flip, which turns the
            // rows of a bottom-up DIB upright.
            if (!FlipY) bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);


            this["Bmp"] = bitmap;
        }

        protected override bool WritePDF()
        {
             Bitmap image = this["Bmp"] as Bitmap;
             int cxSrc = GetInt32Attribute("cxSrc");
             int cySrc = GetInt32Attribute("cySrc");

             int xSrc = GetInt32Attribute("xSrc");
             int ySrc = GetInt32Attribute("ySrc");

             float xDest= GetInt32Attribute("xDest");
             float yDest = GetInt32Attribute("yDest");

             float DestW = GetInt32Attribute("cxDest");
             float DestH = GetInt32Attribute("cyDest");

             // The source rectangle is resampled so that cxSrc becomes cxSrc * HDPI / 72 pixels;
             // e.g. 100 at 144 DPI gives 200 pixels.
             image = CropBitmap(image, new Rectangle(xSrc, ySrc, cxSrc, cySrc), (int)(cxSrc * GSObject.HDPI / 72f), (int)(cySrc * GSObject.VDPI / 72f));


            iTextSharp.text.Image bgImage = iTextSharp.text.Image.GetInstance(image, System.Drawing.Imaging.ImageFormat.Bmp);
             
             // With no scaled size set the scale is 1; otherwise it is the scaled page size over
             // the window extent, e.g. 600 over 1200 gives 0.5.
             float scX = GSObject.ScaledWidth == 0 ? 1 : GSObject.ScaledWidth / GSObject.extentWx;
             float scY = GSObject.ScaledHieght == 0 ? 1 : GSObject.ScaledHieght / GSObject.extentWy;

            // The first matrix maps the image's unit square to the destination size and position,
            // with y flipped against CB.Height because the PDF origin is at the bottom; e.g.
            // height 800, yDest 100, DestH 50, scale 1 and no offset put the lower edge at 650.
            // The second scales by 72 over the logical DPI, 0.75 at 96, and the product is then
            // multiplied by CTM.
            EmfParser.Matrix m = new EmfParser.Matrix(scX * DestW, 0, 0, scY * DestH, xDest - GSObject.offsetWx, CB.Height - (yDest - GSObject.offsetWy) - DestH * scY) * new EmfParser.Matrix(72f / GSObject.LogicalDpiX, 0, 0, 72f / GSObject.LogicalDpiY, 0, 0) * GSObject.CTM;

            ((PdfContentByte)CB).AddImage(bgImage, m[0], m[1], m[2], m[3], m[4], m[5]);

             return true;
         }

       
        /// <summary>
        /// Draws cropRect of src into a new newWidth by newHeight bitmap with high-quality bicubic
        /// sampling; Bitmap(int, int) gives a 32bpp ARGB target, so areas outside src stay
        /// transparent.
        /// </summary>
        private Bitmap CropBitmap(Bitmap src, Rectangle cropRect, int newWidth,int newHeight)
        {
            Bitmap target = new Bitmap(newWidth, newHeight);
            using (Graphics g = Graphics.FromImage(target))
            {
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.DrawImage(src, new Rectangle(0,0,newWidth,newHeight),
                                 cropRect,
                                 GraphicsUnit.Pixel);
            }
            return target;
        }
    }

}
