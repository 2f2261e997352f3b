/*
 * Static helpers for the EMF parser that share no state: millimetre conversions, JPEG re-encoding
 * at a chosen quality, proportional resizing within width and height limits, and whitespace
 * removal. CompressImage relies on GetEncoderInfo to find the JPEG encoder.
 */
using System;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using GarsaNex.PAW.EmfParser.EmfRecords;

namespace GarsaNex.PAW.EmfParser
{
    public class util
    {
        public static float Milimeters2Inch(float milimeters)
        {
            return (float)(milimeters / 25.40705882352941);
        }
        public static float Milimeters2Twips(float milimeters)
        {
            // Multiplies the inch value by 72, so 25.40705882352941 millimetres gives exactly 72.
            return Milimeters2Inch(milimeters) * 72;
        }
        /// <summary>
        /// Compresses an image by a given factor 
        /// </summary>
        /// <param name="image">Image</param>
        /// <param name="quality">Quality of the compression</param>
        /// <returns>Compressed image</returns>
        public static Image CompressImage(Image image, int quality)
        {
            EncoderParameters eps = new EncoderParameters(1);
            eps.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
            ImageCodecInfo ici = GetEncoderInfo("image/jpeg");
            // The stream is left open because GDI+ needs the source stream of Image.FromStream for
            // the whole lifetime of the image.
            MemoryStream ms = new MemoryStream();

            image.Save(ms, ici, eps);

            Image compressedImage = Image.FromStream(ms);

            return compressedImage;
        }

        /// <summary>
        ///  <param name="mimeType">Mime type you want to get image code information from</param>
        /// <returns>Returns Image code info object</returns>
        /// </summary> 
        private static ImageCodecInfo GetEncoderInfo(String mimeType)
        {
            int j;
            ImageCodecInfo[] encoders;
            encoders = ImageCodecInfo.GetImageEncoders();
            // Does a linear search over the installed encoders and returns null when no encoder
            // has the requested MIME type.
            for (j = 0; j < encoders.Length; ++j)
            {
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            }
            return null;
        }

        public static void ResizeImage(ref System.Drawing.Image image, int NewWidth, int MaxHeight, bool OnlyResizeIfWider)
        {
            if (OnlyResizeIfWider)
            {
                if (image.Width <= NewWidth)
                {
                    NewWidth = image.Width;
                }
            }

            // Integer arithmetic keeps the proportions. For example, an 800x600 image with
            // NewWidth 400 and MaxHeight 250 first gets a height of 300, which exceeds the limit,
            // so it ends at 333x250.
            int NewHeight = image.Height * NewWidth / image.Width;
            if (NewHeight > MaxHeight)
            {
                NewWidth = image.Width * MaxHeight / image.Height;
                NewHeight = MaxHeight;
            }

            // The image is replaced only when its size changes. The two 180-degree rotations leave
            // the orientation as it was before the thumbnail is taken.
            if ((image.Height != NewHeight) || (image.Width != NewWidth))
            {
                image.RotateFlip(RotateFlipType.Rotate180FlipNone);
                image.RotateFlip(RotateFlipType.Rotate180FlipNone);
                image = image.GetThumbnailImage(NewWidth, NewHeight, null, IntPtr.Zero);
            }
        }

        public static string RemoveWhitespace(string input)
        {
            // A null input yields an empty string rather than throwing.
            if (input == null)
                return String.Empty;

            return new string(input.ToCharArray()
                .Where(c => !Char.IsWhiteSpace(c))
            .ToArray());
        }
    }
}
