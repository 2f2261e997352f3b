/*
 * Parses a stretched device-independent bitmap record and keeps its image as encoded bytes in the
 * ImageBytes attribute. The constructor does all the decoding: it reads the fixed fields, jumps to
 * the bitmap header and picks a pixel format. It then copies the palette and pixels into a
 * System.Drawing bitmap and flips bottom-up images. WritePDF places those bytes as an iText image
 * at the transformed destination, scaled to the bounds rectangle.
 */
using System;
using System.Linq;
using System.Drawing;

using iTextSharp.text;
using iTextSharp.text.pdf;

using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.EmfParser.EmfObjects;
using System.Drawing.Imaging;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    internal class EMR_STRETCHDIBITS : EmRecord
    {
        public EMR_STRETCHDIBITS(EMFXmlWriter parent)
            : base(parent)
        {

            this["Bounds"] = new GarsaNex.PAW.EmfParser.EmfObjects.RectL(this, "Bounds");
            this["xDest"] = this.GetInt32();
            this["yDest"] = this.GetInt32();
            // Source origin and size come before the offsets, and the destination size comes last,
            // after the raster operation; reads must stay in this order.
            int jj = this.GetInt32();
            this["xSrc"] = jj;
            int ii = this.GetInt32();
            this["ySrc"] = ii;
            int iis = this.GetInt32();
            this["cxSrc"] = iis;
            int iys = this.GetInt32();
            this["cySrc"] = iys;
            UInt32 offBmiSrc = this.GetUINT32();
            this["offBmiSrc"] = offBmiSrc;
            UInt32 cbBmiSrc = this.GetUINT32();
            this["cbBmiSrc"] = cbBmiSrc;
            UInt32 offBitsSrc = this.GetUINT32();
            this["offBitsSrc"] = offBitsSrc;
            UInt32 cbBitsSrc = this.GetUINT32();
            this["cbBitsSrc"] = cbBitsSrc;
            this.AddEnumAttribute("UsageSrc", (enDIBColors)this.GetUINT32());
            //Bit31	Bit30	Bit29	Bit28	Bit27	Bit26	Bit25	Bit24
            //Bit23	Bit22	Bit21	Bit20	Bit19	Bit18	Bit17	Bit16	S
            //Bit15	Bit14	Bit13	Bit12	Bit11	Bit10	Bit9	Bit8	
            //Bit7	Bit6	Bit5	Bit4	Bit3	Bit2	Bit1	Bit0	E
            this.AddEnumAttribute("BitBltRasterOperation", (enTernaryRasterOperation)EMFXmlWriter.GetBits3(this.GetInt32(), 0, 8));
            this["cxDest"] = this.GetInt32();
            this["cyDest"] = this.GetInt32();

            // The same 8-byte shift is applied to offBitsSrc in the pixel copy, so header and
            // pixels are addressed from one base: an offBmiSrc of 80 gives position 72.
            Position = (int)offBmiSrc - 8;
            Win32.BITMAPINFO winbitmapinfo = this.GetBITMAPINFO();  // Pixel array and bitmap header

            // A negative biHeight marks rows stored top to bottom; the bitmap size uses the
            // absolute value, so -50 and 50 both give 50 rows.
            bool IsFlipped = winbitmapinfo.bmiHeader.biHeight < 0;

            // Convert from file format
            System.Drawing.Imaging.PixelFormat pixelFormat = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
            // Only bit counts 1, 4, 8, 16, 24 and 32 are handled, and any other count throws
            // NotImplementedException. A count of 16 is read as 5-5-5 RGB, and 32 ignores any
            // alpha byte.
            switch (winbitmapinfo.bmiHeader.biBitCount)
            {
                case 1:
                    pixelFormat = System.Drawing.Imaging.PixelFormat.Format1bppIndexed;
                    break;
                case 24:
                    pixelFormat = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
                    break;
                case 8:
                    pixelFormat = System.Drawing.Imaging.PixelFormat.Format8bppIndexed;
                    break;
                case 16:
                    pixelFormat = System.Drawing.Imaging.PixelFormat.Format16bppRgb555;
                    break;
                case 32:
                    pixelFormat = System.Drawing.Imaging.PixelFormat.Format32bppRgb;
                    break;
                case 4:
                    pixelFormat = System.Drawing.Imaging.PixelFormat.Format4bppIndexed;
                    break;
                default:
                    throw new NotImplementedException();

            }

            System.Drawing.Bitmap Bitmap = new System.Drawing.Bitmap(winbitmapinfo.bmiHeader.biWidth, System.Math.Abs(winbitmapinfo.bmiHeader.biHeight), pixelFormat);

            // Add the color table
            if (winbitmapinfo.bmiColors != null)
            {
                // Bitmap.Palette returns a copy, so the edited palette must be assigned back for
                // the colours to take effect.
                System.Drawing.Imaging.ColorPalette BitmapPalette = Bitmap.Palette;
                for (uint i = 0; i < winbitmapinfo.bmiColors.Length; ++i)
                {
                    BitmapPalette.Entries[i] = System.Drawing.Color.FromArgb(winbitmapinfo.bmiColors[i].rgbRed, winbitmapinfo.bmiColors[i].rgbGreen, winbitmapinfo.bmiColors[i].rgbBlue);
                }
                Bitmap.Palette = BitmapPalette;
            }

            // Copy the pixel data into the bitmap
            System.Drawing.Imaging.BitmapData BitmapData = Bitmap.LockBits(
                new System.Drawing.Rectangle(0, 0, winbitmapinfo.bmiHeader.biWidth, System.Math.Abs(winbitmapinfo.bmiHeader.biHeight)),
                System.Drawing.Imaging.ImageLockMode.ReadWrite, pixelFormat);

            // The copy is capped at the locked buffer. Width 10 at 24 bits has a stride of 32 (30
            // bytes padded to 4), so 5 rows give 160, and a cbBitsSrc of 200 copies only 160
            // bytes.
            long lockedSize = (long)System.Math.Abs(BitmapData.Stride) * BitmapData.Height;
            int copyLength = (int)System.Math.Min((long)cbBitsSrc, lockedSize);
            // Rows are copied as one block, which relies on DIB rows and the bitmap stride both
            // being padded to 4 bytes.
            System.Runtime.InteropServices.Marshal.Copy(DataArray, (int)offBitsSrc - 8, BitmapData.Scan0, copyLength);//copy pixels in bits prop from DataArray starting offBitsSrc - 8 until (cbBitsSrc, at most the locked bitmap size) to BitmapData.Scan0
            Bitmap.UnlockBits(BitmapData);
            // Rotate180FlipX amounts to a vertical flip, turning bottom-up rows the right way up;
            // top-down images are left as they are.
            if (!IsFlipped)
                // In EMF images are flipped around x-axis
                Bitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);

            this["ImageBytes"] = this.GetImageBytes(Bitmap);

            // The bitmap is disposed once its bytes are taken, and any error from disposing is
            // ignored.
            try
            {
                if (Bitmap != null)
                    Bitmap.Dispose();
            }
            catch
            {
            }
        }
        protected override bool WritePDF()
        {
            iTextSharp.text.Image image = iTextSharp.text.Image.GetInstance(this["ImageBytes"] as byte[]);
            float XDest = this.GetInt32Attribute("xDest");
            float YDest = this.GetInt32Attribute("yDest");
            float dWidth = this.GetInt32Attribute("cxDest");
            float dHeight = this.GetInt32Attribute("cyDest");
            GarsaNex.PAW.EmfParser.EmfObjects.RectL bounds = this["Bounds"] as GarsaNex.PAW.EmfParser.EmfObjects.RectL;
            float X1 = XDest + dWidth;
            float Y1 = YDest + dHeight;
            GSObject.Transform(ref XDest, ref YDest);
            GSObject.Transform(ref X1, ref Y1);

            image.SetAbsolutePosition(0, 0);
            if (CB != OW.DirectContent)
            {
                // Width and height come from the bounds rectangle, not from cxDest and cyDest. The
                // matrix (width, 0, 0, height, x, y) scales the unit-size image and puts its
                // lower-left corner at XDest and at the lower of the two transformed y values,
                // whichever way the y axis runs.
                CB.AddImage(image,
                    bounds.Width, 0, 0, bounds.Height,
                    XDest, Math.Min(YDest, Y1));
            }
            else
            {
                OW.AddImage(image,
                    bounds.Width, 0, 0, bounds.Height,
                    XDest, Math.Min(YDest, Y1));
            }

            return false;
        }
    }

}
