/*
 * Parses an EMF+ bitmap object from the record stream into a GDI+ Image and converts it to
 * iTextSharp images for PDF output. The constructor reads the header fields and flag bits in
 * sequence. It then either copies raw pixel rows, with an optional palette, into a new Bitmap or
 * decodes an embedded compressed image, and stores the result under the "Image" attribute.
 * GetPDFImage and GetImageTemplate later read that attribute, clip it when it is larger than the
 * bounding box, encode it as JPEG or PNG and pass the bytes to PDF.GetImage; on any failure they
 * fall back to a page-sized resize through a temporary file. ReleaseGdiResources disposes the
 * stored image, after which the conversion methods can no longer use it.
 */
using System;
using System.IO;
using System.Linq;

namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    using iTextSharp.text.pdf;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Runtime.InteropServices;

    public class EmfPlusBitmap : EmBaseObject
    {

        //https://docs.microsoft.com/en-us/openspecs/office_file_formats/ms-emf/90f9abfd-a760-49aa-ab3c-c65dd086ab6d
        private System.Drawing.Imaging.PixelFormat PixelFormat;
        /// <summary>
        /// Values of the data-type field read after the pixel format; any other value leaves the
        /// object without an "Image" attribute.
        /// </summary>
        private enum enBitmapDataType
        { 
            BitmapDataTypePixel = 0x00000000,
            BitmapDataTypeCompressed = 0x00000001
        };
        private string m_tempFilename = null;
        public string TempFilename
        {
            get
            {
                return this.m_tempFilename;
            }
        }

        public EmfPlusBitmap(Base.EMFXmlWriter parent, string name) : base(parent, name)
        {
            try
            {
                // Registers the object in the shared PDF.AllBitmaps list before any parsing, so it
                // is listed even if a later read throws; a failure to add is ignored.
                PDF.AllBitmaps.Add(this);
            }
            catch { }

            // Width, Height and Stride are read in record order; Stride is only stored, because
            // the pixel copy below uses the stride of the locked GDI+ bitmap instead.
            Int32 Width = this.GetInt32();
            this["Width"] = Width;

            Int32 Height = this.GetInt32();
            this["Height"] = Height;

            Int32 Stride = this.GetInt32();
            this["Stride"] = Stride;


            this.PixelFormat = (System.Drawing.Imaging.PixelFormat)this.GetInt32();
            // The five flags come from GetBits3 with one-bit widths at offsets 10 to 14 of Flags,
            // and BitsPerPixel and Index from 8-bit widths at 16 and 24.
            bool IsCapped = (Base.EMFXmlWriter.GetBits3(this.Flags, 10, 1) == 1);
            this["N"] = IsCapped;

            bool HasAlpha = (Base.EMFXmlWriter.GetBits3(this.Flags, 11, 1) == 1);
            this["E"] = HasAlpha;

            bool RGBisPreMultiplied = (Base.EMFXmlWriter.GetBits3(this.Flags, 12, 1) == 1);
            this["P"] = RGBisPreMultiplied;

            bool ZeroIsTransparent = (Base.EMFXmlWriter.GetBits3(this.Flags, 13, 1) == 1);
            this["A"] = ZeroIsTransparent;

            bool LSBIsFirst = (Base.EMFXmlWriter.GetBits3(this.Flags, 14, 1) == 1);
            this["G"] = LSBIsFirst;

            // HasPalette is taken from the pixel format, not from Flags: any format with the
            // Indexed bit, such as Format8bppIndexed, expects palette data before the pixels.
            bool HasPalette = (((int)this.PixelFormat & (int)System.Drawing.Imaging.PixelFormat.Indexed) != 0);
            this["I"] = HasPalette;

            int BitsPerPixel = Base.EMFXmlWriter.GetBits3(this.Flags, 16, 8);
            this["BitsPerPixel"] = BitsPerPixel;

            int Index = Base.EMFXmlWriter.GetBits3(this.Flags, 24, 8);
            this["Index"] = Index;

            this.AddEnumAttribute("PixelFormat", this.PixelFormat);

            enBitmapDataType BitmapDataType = (enBitmapDataType)GetInt32();
            this.AddEnumAttribute("BitmapDataType", BitmapDataType);
            if (BitmapDataType == enBitmapDataType.BitmapDataTypePixel)
            {
                // Bytes per row, rounded up to a 4-byte boundary; e.g. Width 3 at 24 bits gives
                // (72 + 31) / 32 = 3 words = 12 bytes, so Height 2 needs 24 bytes of remaining
                // record data. Long arithmetic keeps large widths from overflowing before the
                // comparison.
                long rowBytes = (((long)Width * Image.GetPixelFormatSize(this.PixelFormat) + 31) / 32) * 4;
                // Rejects zero or negative sizes and pixel data larger than what is left of the
                // record before new Bitmap or Marshal.Copy act on them.
                if (Width <= 0 || Height <= 0 || rowBytes * Height > (long)DataSize - Position)
                {
                    throw new ArgumentException("Bitmap dimensions exceed the record data.");
                }

                Bitmap bitmap = new Bitmap(Width, Height, PixelFormat);

                if (HasPalette)
                {
                    // Palette layout: a 32-bit field, a 32-bit count, then count entries of four
                    // bytes stored blue, green, red, alpha.
                    GetInt32(); // palette style flags
                    int PaletteCount = GetInt32();
                    ColorPalette cp = bitmap.Palette;
                    for (int n = 0; n < PaletteCount; n++)
                    {
                        int b = GetByte();
                        int g = GetByte();
                        int r = GetByte();
                        int a = GetByte();
                        // Every entry is read so the position ends after the palette, but entries
                        // beyond the bitmap's own palette size are dropped.
                        if (n < cp.Entries.Count())
                        {
                            cp.Entries[n] = Color.FromArgb(a, r, g, b);
                        }
                    }
                    // Image.Palette returns a copy, so the edited palette only takes effect when
                    // it is assigned back.
                    bitmap.Palette = cp;
                }


                BitmapData bmpData;
                bmpData = bitmap.LockBits(
                     new Rectangle(0, 0, Width, Height),
                     ImageLockMode.ReadWrite, PixelFormat
                 );

                IntPtr Scan0 = bmpData.Scan0;
                // The locked stride times the height gives the byte count, and that many bytes are
                // consumed from the record and copied into the bitmap in one step.
                int Length = Math.Abs(bmpData.Stride) * bitmap.Height;
                Marshal.Copy(GetByteArray(Length), 0, Scan0, Length);
                bitmap.UnlockBits(bmpData);

                this["Image"] = bitmap;
            }
            else if (BitmapDataType == enBitmapDataType.BitmapDataTypeCompressed)
            {
                try
                {

                    // All bytes left in the record are taken as one encoded image; the stream
                    // stays open because Image.FromStream needs it for the image's lifetime.
                    System.IO.MemoryStream msImage = new System.IO.MemoryStream(base.GetByteArray(DataSize - Position));
                    Image TmpImage = Image.FromStream(msImage);
                    this["ImageWidth"] = TmpImage.Width;
                    this["ImageHeight"] = TmpImage.Height;
                    //create a byte array
                    MemoryStream ms = new MemoryStream();
                    // An encoding failure is swallowed and leaves "ImageBytes" unset, but the
                    // decoded image is still stored below.
                    try
                    {
                        // Formats with an alpha channel are re-encoded as PNG and all others as
                        // JPEG; e.g. Format24bppRgb becomes JPEG and Format32bppArgb becomes PNG.
                        if (TmpImage.PixelFormat != PixelFormat.Format16bppArgb1555
                            && TmpImage.PixelFormat != PixelFormat.Format32bppArgb
                            && TmpImage.PixelFormat != PixelFormat.Format32bppPArgb
                            && TmpImage.PixelFormat != PixelFormat.Format64bppArgb
                            && TmpImage.PixelFormat != PixelFormat.Format64bppPArgb
                            && TmpImage.PixelFormat != PixelFormat.PAlpha)
                        {
                            TmpImage.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                        }
                        else
                        {
                            TmpImage.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                        }
                        this["ImageBytes"] = ms.ToArray();
                    }
                    catch { }
                    this["Image"] = TmpImage;
                }
                catch(Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// 释放内存
        /// </summary>
        public void ReleaseGdiResources()
        {
            // The as cast and null check make this a no-op when no image was decoded, and any
            // error from Dispose is ignored.
            try
            {
                (this["Image"] as Image)?.Dispose();
            }
            catch { }
        }

        public iTextSharp.text.Image GetPDFImage(iTextSharp.text.Rectangle bbox)
        {
            iTextSharp.text.Image tmpImage = null;
            try
            {
                // If no "Image" was stored, the null reference below throws and control goes to
                // the fallback, where new Bitmap(null) also throws, so null is returned.
                System.Drawing.Image TempImage = this["Image"] as System.Drawing.Image;


                // These track the bitmaps created here so they can be disposed after encoding;
                // this method never disposes the stored "Image" itself.
                Bitmap bmpImageClip = null;
                Bitmap bmpImageJpegConvert = null;
                // Clipping applies when either dimension exceeds the box. ClipImage returns a new
                // box-sized bitmap taken from the source region at Left, Top minus Height; that
                // bitmap is 32bppArgb, so a clipped image always takes the PNG branch below.
                if (TempImage.Width > bbox.Width || TempImage.Height > bbox.Height)
                {
                    TempImage = this.ClipImage(TempImage, new Rectangle((int)bbox.Left, (int)bbox.Top - (int)bbox.Height, (int)bbox.Width, (int)(bbox.Height)));
                    bmpImageClip = TempImage as Bitmap;
                }
                //create a byte array
                MemoryStream ms = new MemoryStream();

                // JPEG is chosen only when the record's pixel format is Undefined and the image
                // format is not one of the listed alpha formats; every other case keeps
                // transparency through PNG.
                if (this.PixelFormat == PixelFormat.Undefined
                    && TempImage.PixelFormat != PixelFormat.Format16bppArgb1555
                    && TempImage.PixelFormat != PixelFormat.Format32bppArgb
                    && TempImage.PixelFormat != PixelFormat.Format32bppPArgb
                    && TempImage.PixelFormat != PixelFormat.Format64bppArgb
                    && TempImage.PixelFormat != PixelFormat.Format64bppPArgb
                    && TempImage.PixelFormat != PixelFormat.PAlpha)
                {
                    if (this.PixelFormat == PixelFormat.Undefined)
                    {
                        //因为白色像素变成了透明色,这里把背景转为白色,防止输出的PDF背景变成黑色
                        Bitmap tempBitmap = new Bitmap(TempImage);
                        // The white fill must come before the image is drawn; in the other order
                        // it would cover the image.
                        using (Graphics g = Graphics.FromImage(tempBitmap))
                        {
                            g.FillRectangle(new SolidBrush(Color.White), new Rectangle(0, 0, TempImage.Width, TempImage.Height));
                            g.DrawImage(TempImage, 0, 0, TempImage.Width, TempImage.Height);
                        }

                        TempImage = tempBitmap;
                        bmpImageJpegConvert = tempBitmap;
                    }
                    TempImage.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                }
                else
                {
                    TempImage.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                }
                // The temporary bitmaps are disposed only after PDF.GetImage has received the
                // encoded bytes.
                tmpImage = PDF.GetImage(ms.ToArray());
                try { bmpImageClip?.Dispose(); } catch { }
                try { bmpImageJpegConvert?.Dispose(); } catch { }
            }
            catch (Exception)
            {
                //图片宽度超出
                //创建错误了,简单的处理方式是进行大小裁切下
                string strTmpFileName = null;
                try
                {
                    // Fallback for any failure above: a copy of the image is scaled to at most the
                    // current page width and height, written to a temporary file and loaded by
                    // iTextSharp at position (0, 0).
                    strTmpFileName = System.IO.Path.GetTempFileName();
                    System.Drawing.Image TempImage = this["Image"] as System.Drawing.Image;
                    // ResizeImage disposes the image it is given, so it receives a copy and the
                    // stored "Image" stays usable.
                    this.ResizeImage(new Bitmap(TempImage), strTmpFileName, Math.Min(TempImage.Width, (int)PDF.CurrentPageWidth), (int)PDF.CurrentPageHeight, true);
                    tmpImage = iTextSharp.text.Image.GetInstance(strTmpFileName);
                    tmpImage.SetAbsolutePosition(0, 0);
                }
                catch (Exception) { }
                finally
                {
                    // The temporary file is deleted whether or not loading succeeded; if the
                    // fallback fails as well, null is returned.
                    if (!string.IsNullOrEmpty(strTmpFileName))
                    {
                        try
                        {
                            System.IO.File.Delete(strTmpFileName);
                        }
                        catch { }
                    }
                }
            }
            return tmpImage;
        }
        /// <summary>
        /// 获取图像对象,以图像模板的方式进行输出
        /// </summary>
        public iTextSharp.text.pdf.PdfTemplate GetImageTemplate(iTextSharp.text.Rectangle bbox)
        {
            iTextSharp.text.Image tmpImage = null;
            // The image is built exactly as in GetPDFImage, with the same clipping, the same JPEG
            // or PNG choice and the same temporary-file fallback.
            try
            {
                System.Drawing.Image TempImage = this["Image"] as System.Drawing.Image;


                Bitmap bmpImageClip = null;
                Bitmap bmpImageJpegConvert = null;
                if (TempImage.Width > bbox.Width || TempImage.Height > bbox.Height)
                {
                    TempImage = this.ClipImage(TempImage, new Rectangle((int)bbox.Left, (int)bbox.Top - (int)bbox.Height, (int)bbox.Width, (int)(bbox.Height)));
                    bmpImageClip = TempImage as Bitmap;
                }
                //create a byte array
                MemoryStream ms = new MemoryStream();

                if (this.PixelFormat == PixelFormat.Undefined
                    && TempImage.PixelFormat != PixelFormat.Format16bppArgb1555
                    && TempImage.PixelFormat != PixelFormat.Format32bppArgb
                    && TempImage.PixelFormat != PixelFormat.Format32bppPArgb
                    && TempImage.PixelFormat != PixelFormat.Format64bppArgb
                    && TempImage.PixelFormat != PixelFormat.Format64bppPArgb
                    && TempImage.PixelFormat != PixelFormat.PAlpha)
                {
                    if (this.PixelFormat == PixelFormat.Undefined)
                    {
                        //因为白色像素变成了透明色,这里把背景转为白色,防止输出的PDF背景变成黑色
                        Bitmap tempBitmap = new Bitmap(TempImage);
                        using (Graphics g = Graphics.FromImage(tempBitmap))
                        {
                            g.FillRectangle(new SolidBrush(Color.White), new Rectangle(0, 0, TempImage.Width, TempImage.Height));
                            g.DrawImage(TempImage, 0, 0, TempImage.Width, TempImage.Height);
                        }

                        TempImage = tempBitmap;
                        bmpImageJpegConvert = tempBitmap;
                    }
                    TempImage.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                }
                else
                {
                    TempImage.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                }
                tmpImage = PDF.GetImage(ms.ToArray());
                try { bmpImageClip?.Dispose(); } catch { }
                try { bmpImageJpegConvert?.Dispose(); } catch { }
            }
            catch
            {
                //创建错误了,简单的处理方式是进行大小裁切下
                string strTmpFileName = null;
                try
                {
                    strTmpFileName = System.IO.Path.GetTempFileName();
                    System.Drawing.Image TempImage = this["Image"] as System.Drawing.Image;
                    this.ResizeImage(new Bitmap(TempImage), strTmpFileName, Math.Min(TempImage.Width, (int)PDF.CurrentPageWidth), (int)PDF.CurrentPageHeight, true);
                    tmpImage = iTextSharp.text.Image.GetInstance(strTmpFileName);
                    tmpImage.SetAbsolutePosition(0, 0);
                }
                catch (Exception) { }
                finally
                {
                    if (!string.IsNullOrEmpty(strTmpFileName))
                    {
                        try
                        {
                            System.IO.File.Delete(strTmpFileName);
                        }
                        catch { }
                    }
                }
            }
            // When both paths failed, the template is still created at zero size and without an
            // image.
            float width = tmpImage != null ? tmpImage.Width : 0;
            float height = tmpImage != null ? tmpImage.Height : 0;
            PdfTemplate mask = CB.CreateTemplate(width, height);
            if (tmpImage != null)
            {
                tmpImage.Transparency = new int[] { 0xF0, 0xFF };
                // The matrix (width, 0, 0, height, 0, 0) scales the image's unit square so it
                // fills the template from its origin.
                mask.AddImage(tmpImage, width, 0, 0, height, 0, 0);
            }
            return mask;
        }
        /// <summary>
        /// 调整图像大小
        /// </summary>
        /// <param name="FullsizeImage">图像对象</param>
        /// <param name="NewFile">需要输出图像的文件名称</param>
        /// <param name="NewWidth">输出图像的宽度</param>
        /// <param name="MaxHeight">最大高度</param>
        /// <param name="OnlyResizeIfWider">大于时候进行调整</param>
        public void ResizeImage(System.Drawing.Image FullsizeImage, String NewFile, int NewWidth, int MaxHeight, bool OnlyResizeIfWider)
        {
            // Prevent using images internal thumbnail
            FullsizeImage.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
            FullsizeImage.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);

            // With OnlyResizeIfWider, an image no wider than NewWidth keeps its own width, so it
            // is never enlarged.
            if (OnlyResizeIfWider)
            {
                if (FullsizeImage.Width <= NewWidth)
                {
                    NewWidth = FullsizeImage.Width;
                }
            }

            // Height follows the width ratio in integer arithmetic, and the fit is redone by
            // height if it exceeds MaxHeight. E.g. 2000x1000 at width 600 gives 600x300; 500x2000
            // at width 500 with MaxHeight 800 gives height 2000, so it becomes 500*800/2000 = 200
            // wide by 800 high.
            int NewHeight = FullsizeImage.Height * NewWidth / FullsizeImage.Width;
            if (NewHeight > MaxHeight)
            {
                // Resize with height instead
                NewWidth = FullsizeImage.Width * MaxHeight / FullsizeImage.Height;
                NewHeight = MaxHeight;
            }

            // GetThumbnailImage does the scaling; the source is disposed before saving, so callers
            // must pass an image they no longer need.
            var NewImage = FullsizeImage.GetThumbnailImage(NewWidth, NewHeight, null, IntPtr.Zero);

            // Clear handle to original file so that we can overwrite it if necessary
            FullsizeImage.Dispose();

            // Save resized picture
            NewImage.Save(NewFile);
        }
        /// <summary>
        /// 截取图像
        /// </summary>
        private Image ClipImage(Image originalImg, Rectangle clipRectangle)
        {
            //1.把源图像修改称当前要求的尺寸 图像宽度

            Bitmap convasImg = new Bitmap(clipRectangle.Width, clipRectangle.Height);
            using (Graphics g = Graphics.FromImage(convasImg))
            {

                // The canvas is cleared to transparent, so any part of the source rectangle
                // outside the original image stays transparent.
                g.Clear(Color.Transparent);

                // The source region is drawn 1:1 in pixels over the whole canvas; the caller owns
                // the returned bitmap and must dispose it.
                g.DrawImage(originalImg, new Rectangle(0, 0, clipRectangle.Width, clipRectangle.Height), clipRectangle
                   , GraphicsUnit.Pixel);

                g.Flush();
            }
            return convasImg;

        }

    }
}
