/*
 * Decodes an EMF+ bitmap object and turns it into an iText PDF template. The constructor reads the
 * header fields and flag bits, then either fills a GDI+ Bitmap from raw pixel data, with an
 * optional palette, or decodes an embedded compressed image; either result is kept in the Image
 * attribute. GetImageTemplate later takes that image, clips it if it is larger than the target
 * box, re-encodes it as JPEG or PNG and wraps it in a template on the content byte. If that fails,
 * it falls back to a resized copy written through a temporary file by ResizeImage.
 */
using iTextSharp.text.pdf;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    internal class EmfPlusBitmap : EmBaseObject
    {
        private enum enBitmapDataType
        {
            BitmapDataTypePixel = 0x00000000,
            BitmapDataTypeCompressed = 0x00000001
        }

        /// <summary>
        /// Format read from the record header. Raw pixel data is laid out in this format, and
        /// GetImageTemplate uses Undefined here, together with an image that has no alpha, as the
        /// case for flattening to JPEG.
        /// </summary>
        PixelFormat PixelFormat;

        private string m_tempFilename = null;
        public string TempFilename => m_tempFilename;

        public EmfPlusBitmap(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
            Int32 Width = GetInt32();
            this["Width"] = Width;

            Int32 Height = GetInt32();
            this["Height"] = Height;

            Int32 Stride = GetInt32();
            this["Stride"] = Stride;

            // The 32-bit value is cast straight to the GDI+ enum without a check, so in the pixel
            // case a format GDI+ does not know makes the Bitmap constructor throw.
            PixelFormat = (PixelFormat)GetInt32();

            bool N = EMFXmlWriter.GetBits3(this.Flags, 10, 1) == 0x01;
            this["N"] = N;

            bool E = EMFXmlWriter.GetBits3(this.Flags, 11, 1) == 0x01;
            this["E"] = E;

            bool P = EMFXmlWriter.GetBits3(this.Flags, 12, 1) == 0x01;
            this["P"] = P;

            bool A = EMFXmlWriter.GetBits3(this.Flags, 13, 1) == 0x01;
            this["A"] = A;

            bool G = EMFXmlWriter.GetBits3(this.Flags, 14, 1) == 0x01;
            this["G"] = G;

            bool I = EMFXmlWriter.GetBits3(this.Flags, 15, 1) == 0x01;
            this["I"] = I;

            // An 8-bit field at offset 16 is stored as BitsPerPixel.
            int B = EMFXmlWriter.GetBits3(this.Flags, 16, 8);
            this["BitsPerPixel"] = B;

            int BitmapDataType = EMFXmlWriter.GetBits3(this.Flags, 24, 8);
            this["Index"] = B;

            AddEnumAttribute("PixelFormat", this.PixelFormat);

            // The data type decides how the rest of the record is read; a value other than pixel
            // or compressed leaves no Image attribute.
            enBitmapDataType tempBitmapDataType = (enBitmapDataType)GetInt32();
            AddEnumAttribute("BitmapDataType", tempBitmapDataType);

            switch (tempBitmapDataType)
            {
                case enBitmapDataType.BitmapDataTypePixel:
                    // The bitmap is allocated at the header's width and height before any pixels
                    // are read, so its palette and locked buffer follow the declared size.
                    Bitmap image = new Bitmap(Width, Height, this.PixelFormat);
                    if (I)
                    {
                        ColorPalette pal = image.Palette;
                        // The first 32-bit palette value is read only to move past it; the next
                        // one is the entry count.
                        GetInt32();
                        int paletteCount = GetInt32();
                        // Each entry is four bytes in blue, green, red, alpha order. All
                        // paletteCount entries are read to keep the stream position right, but
                        // those beyond the bitmap's own palette size are dropped.
                        for (int i = 0; i < paletteCount; i++)
                        {
                            int blue = GetByte();
                            int green = GetByte();
                            int red = GetByte();
                            int alpha = GetByte();
                            if (i < pal.Entries.Count()) pal.Entries[i] = Color.FromArgb(alpha, red, green, blue);
                        }
                        // Image.Palette hands back a copy, so the edited palette must be assigned
                        // back for the entries to take effect.
                        image.Palette = pal;
                    }
                    BitmapData ImageData = image.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadWrite, this.PixelFormat);
                    System.IntPtr scan = ImageData.Scan0;
                    // The byte count comes from the locked buffer's stride, not from the Stride
                    // field read above; e.g. a 10-pixel-wide 24bpp bitmap locks with a 32-byte
                    // stride, so a height of 5 reads 160 bytes.
                    int NumBytes = Math.Abs(ImageData.Stride) * image.Height;
                    // The pixel bytes are copied straight into the locked buffer, so they must
                    // already be in the row layout of the chosen format.
                    System.Runtime.InteropServices.Marshal.Copy(GetByteArray(NumBytes), 0, scan, NumBytes);
                    image.UnlockBits(ImageData);
                    this["Image"] = image;
                    break;
                case enBitmapDataType.BitmapDataTypeCompressed:
                    {
                        try
                        {
                            // A compressed image takes all remaining bytes of the record, from
                            // Position up to DataSize. The MemoryStream is left open because GDI+
                            // reads from it for as long as the image is in use.
                            Image image2 = Image.FromStream((Stream)new MemoryStream(GetByteArray(DataSize - Position)));
                            this["ImageWidth"] = image2.Width;
                            this["ImageHeight"] = image2.Height;

                            MemoryStream stream = new MemoryStream();

                            try
                            {
                                // Formats that carry alpha are saved as PNG to keep transparency;
                                // all others go to JPEG.
                                if (image2.PixelFormat != PixelFormat.Format16bppArgb1555 &&
                                    image2.PixelFormat != PixelFormat.Format32bppArgb &&
                                    image2.PixelFormat != PixelFormat.Format32bppPArgb &&
                                    image2.PixelFormat != PixelFormat.Format64bppArgb &&
                                    image2.PixelFormat != PixelFormat.Format64bppPArgb &&
                                    image2.PixelFormat != PixelFormat.PAlpha)
                                {
                                    image2.Save(stream, ImageFormat.Jpeg);
                                }
                                else
                                {
                                    image2.Save(stream, ImageFormat.Png);
                                }

                                // A failed save is ignored: ImageBytes stays unset, but Image is
                                // still stored below.
                                this["ImageBytes"] = stream.ToArray();
                            }
                            catch
                            {
                            }

                            this["Image"] = image2;
                        }
                        catch (Exception ex)
                        {
                            throw ex;
                        }
                        break;
                    }
            }
        }
        /// <summary>
        /// Builds a template the size of the image and draws the image into it. Errors while
        /// clipping or encoding switch to the temp-file path; if that fails too, the result is an
        /// empty 0 by 0 template.
        /// </summary>
        public PdfTemplate GetImageTemplate(iTextSharp.text.Rectangle bbox)
        {
            iTextSharp.text.Image bgImage = null;
            try
            {
                Image image = this["Image"] as Image;

                // Only an image larger than the box in either direction is clipped; smaller ones
                // pass through at full size.
                if (((image.Width > bbox.Width) | (image.Height > bbox.Height)))
                {
                    // The box's Top minus Height is its bottom edge, so the clip starts at (Left,
                    // Bottom); e.g. a box from y 100 to 300 and 400 wide clips a 400 by 200 region
                    // starting at (Left, 100).
                    image = ClipImage(image, new Rectangle((int)bbox.Left, (int)bbox.Top - (int)bbox.Height, (int)bbox.Width, (int)bbox.Height));
                }
                MemoryStream stream = new MemoryStream();
                // With no declared pixel format and an image without alpha, the image is drawn
                // over white and saved as JPEG; every other case is saved as PNG.
                if ((this.PixelFormat == PixelFormat.Undefined) &&
                    (image.PixelFormat != PixelFormat.Format16bppArgb1555 &&
                     image.PixelFormat != PixelFormat.Format32bppArgb &&
                     image.PixelFormat != PixelFormat.Format32bppPArgb &&
                     image.PixelFormat != PixelFormat.Format64bppArgb &&
                     image.PixelFormat != PixelFormat.Format64bppPArgb &&
                     image.PixelFormat != PixelFormat.PAlpha))
                {
                    if (this.PixelFormat == PixelFormat.Undefined)
                    {
                        // Drawing onto a bitmap first filled with white replaces any transparent
                        // areas with white before JPEG encoding, which has no alpha channel.
                        Bitmap bmp = new Bitmap(image);
                        using (Graphics gfx = Graphics.FromImage(bmp))
                        {
                            gfx.FillRectangle(new SolidBrush(Color.White), new Rectangle(0, 0, image.Width, image.Height));
                            gfx.DrawImage(image, 0, 0, image.Width, image.Height);
                        }
                        image = bmp;
                    }
                    image.Save(stream, ImageFormat.Jpeg);
                }
                else
                {
                    image.Save(stream, ImageFormat.Png);
                }

                bgImage = iTextSharp.text.Image.GetInstance(stream.ToArray());

            }
            catch
            {
                try
                {
                    // Fallback: the image is shrunk to at most page width and page height, written
                    // to a temporary file and loaded back from that file at position 0,0.
                    string tempFilename = Path.GetTempFileName();

                    Image image = this["Image"] as Image;
                    ResizeImage(new Bitmap(image), tempFilename, Math.Min(image.Width, (int)GSObject.PAGEWIDTH), (int)GSObject.PAGEHEIGHT, true);

                    bgImage = iTextSharp.text.Image.GetInstance(tempFilename);
                    bgImage.SetAbsolutePosition(0, 0);
                }
                catch (Exception)
                {
                    
                }
            }
            // If neither attempt produced an image, width and height are zero.
            float width = (null != bgImage) ? bgImage.Width : 0;
            float height = (null != bgImage) ? bgImage.Height : 0;
            PdfTemplate template = CB.CreateTemplate(width, height);
            // The matrix (width, 0, 0, height, 0, 0) stretches the image's unit square over the
            // whole template.
            if (null != bgImage) template.AddImage(bgImage, width, 0, 0, height, 0, 0);
            return template;
        }

        /// <summary>
        /// Writes a thumbnail of FullsizeImage to NewFile, scaled to NewWidth with its aspect ratio
        /// kept and its height capped at MaxHeight. FullsizeImage is disposed here, so callers must
        /// not use it afterwards.
        /// </summary>
        public void ResizeImage(Image FullsizeImage, string NewFile, int NewWidth , int MaxHeight, bool OnlyResizeIfWider)
        {
            FullsizeImage.RotateFlip(RotateFlipType.Rotate180FlipNone);
            FullsizeImage.RotateFlip(RotateFlipType.Rotate180FlipNone);
            // With OnlyResizeIfWider, an image no wider than NewWidth keeps its own width instead
            // of being enlarged.
            if (OnlyResizeIfWider)
            {
                if (FullsizeImage.Width <= NewWidth)
                {
                    NewWidth = FullsizeImage.Width;
                }
            }
            // Integer math: a 2000 by 1000 image at NewWidth 600 gets height 300, while a 600 by
            // 2000 image with MaxHeight 800 goes over the cap and becomes 240 by 800.
            int NewHeight = FullsizeImage.Height * NewWidth / FullsizeImage.Width;
            if (NewHeight > MaxHeight)
            {
                // Resize with height instead
                NewWidth = FullsizeImage.Width * MaxHeight / FullsizeImage.Height;
                NewHeight = MaxHeight;
            }
            System.Drawing.Image NewImage = FullsizeImage.GetThumbnailImage(NewWidth, NewHeight, null, IntPtr.Zero);
            FullsizeImage.Dispose();
            NewImage.Save(NewFile);
        }

        /// <summary>
        /// Copies clipRectangle out of originalImg at 1:1 pixel scale into a new bitmap of the
        /// rectangle's size; parts of the rectangle that lie outside the source stay transparent.
        /// </summary>
        System.Drawing.Image ClipImage(System.Drawing.Image originalImg, Rectangle clipRectangle)
        {

            Bitmap clipedBitmap = new Bitmap((int)clipRectangle.Width, (int)clipRectangle.Height);
            using (var graph = Graphics.FromImage(clipedBitmap))
            {
                graph.Clear(Color.Transparent);
                graph.DrawImage(originalImg,
                    new Rectangle(0, 0, (int)clipRectangle.Width, (int)clipRectangle.Height),
                    clipRectangle,
                    GraphicsUnit.Pixel);
                graph.Flush();

            }
            return clipedBitmap;

        }
    }
}
