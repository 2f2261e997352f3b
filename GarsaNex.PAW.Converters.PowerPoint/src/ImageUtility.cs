using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Shape = Microsoft.Office.Interop.PowerPoint.Shape;

namespace GarsaNex.PAW.Converters.PowerPoint
{
    public static class ImageUtility
    {
        private const float TargetDpiForPictures = 600f; // High resolution for photos/images

        // Gradient fills: Export as PNG/JPG if the gradient fill is "light" (for SVG compatibility)
        // Measures the average brightness of the gradient stops (0 = black, 1 = white).
        // Examples:
        // 1: - Any shape where the gradient is entirely white or near-white
        private const double LightGradientBrightnessThreshold = 0.5;

        /// <summary>
        /// Points are 1/72 inch, so a 144 pt wide shape at 400 DPI exports 800 pixels.
        /// </summary>
        private const float TargetDpiForNonPictures = 400f; // Reduced resolution for non-photo shapes to decrease file size

        /// <summary>
        /// Determines if a shape requires image export for accurate rendering in PowerPoint or SVG.
        /// </summary>
        public static bool IsNeedToSave(Shape shape)
        {
            // Text containers always render correctly in XAML, skip them
            if (!IsTextContainer(shape))
            {
                // Grouped shapes with cropped images need preservation
                if (IsGroup(shape) && shape.GroupItems.Cast<Shape>().Any(HasCrop))
                    return true;

                // Light gradient fills (where SVG support is limited)
                if (IsLightGradient(shape))
                    return true;

                // Cases not handled by SVG:
                // - Pictures with a non-rectangular clip
                if (IsPictureWithNonRectangularClip(shape))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if shape is a group container.
        /// </summary>
        private static bool IsGroup(Shape shape) => shape.Type == MsoShapeType.msoGroup;

        /// <summary>
        /// Checks if shape has any image cropping applied.
        /// </summary>
        private static bool HasCrop(Shape shape)
        {
            // PictureFormat throws on shapes without a picture, which counts as no crop.
            try
            {
                var fmt = shape.PictureFormat;
                return fmt.CropLeft != 0 || fmt.CropRight != 0 || fmt.CropTop != 0 || fmt.CropBottom != 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Processes and saves shape as image, converting to internal image format.
        /// </summary>
        public static void SaveImage(Shape shape, Slide _slide, bool isSvgOnly = false)
        {
            // Geometry, rotation, z-order and alt text are captured first because the shape is
            // deleted before the picture replaces it.
            float left = shape.Left, top = shape.Top, width = shape.Width, height = shape.Height;
            float rotation = shape.Rotation;
            int zOrderPosition = shape.ZOrderPosition;
            string altText = shape.AlternativeText;

            // Create temp directory for image export
            var tempDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Temp", "ppt_shape_temp");
            var path = string.Concat(tempDir, Path.DirectorySeparatorChar.ToString());

            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            var tempFileName = path + Guid.NewGuid().ToString() + ".png";
            bool isImageLoaded = false;

            // Copying puts the shape on the clipboard; if no image results, nothing is exported or
            // replaced and the shape stays.
            shape.Rotation = 0;
            try
            {
                shape.Copy();

                if (Clipboard.ContainsImage())
                {
                    // In SVG-only mode the clipboard bitmap is used as is, at screen resolution,
                    // instead of exporting.
                    if (isSvgOnly)
                    {
                        var img = Clipboard.GetImage();
                        if (img != null)
                        {
                            img.Save(tempFileName, System.Drawing.Imaging.ImageFormat.Png);
                            img.Dispose();
                            isImageLoaded = true;
                        }
                    }

                    if (!isImageLoaded)
                    {
                        bool isPicture = shape.Type == MsoShapeType.msoPicture || IsPictureFill(shape);
                        bool isNonRect = IsNonRectangularAutoShape(shape) || IsPictureWithNonRectangularClip(shape);

                        if (isPicture)
                        {
                            // Oval-clipped pictures get 900 DPI so the curved edge stays smooth; a 72
                            // pt wide oval becomes 900 pixels.
                            float dpi = isNonRect ? 900 : TargetDpiForPictures;
                            int width_dpi = (int)Math.Ceiling(width / 72f * dpi);
                            // Ceiling avoids losing a partial pixel, so sizes round up.
                            int height_dpi = (int)Math.Ceiling(height / 72f * dpi);

                            shape.Export(tempFileName, PpShapeFormat.ppShapeFormatPNG, width_dpi, height_dpi, PpExportMode.ppScaleXY);
                        }
                        else
                        {
                            // Non-picture ovals use the picture DPI; other shapes use the lower one to
                            // keep files small.
                            float dpi = isNonRect ? TargetDpiForPictures : TargetDpiForNonPictures;

                            int max_width = (int)Math.Ceiling(width / 72f * dpi);
                            int max_height = (int)Math.Ceiling(height / 72f * dpi);

                            shape.Export(tempFileName, PpShapeFormat.ppShapeFormatPNG, max_width, max_height, PpExportMode.ppScaleXY);
                        }
                    }

                    shape.Delete();

                    // Size and position come from the unrotated frame, then rotation is reapplied to
                    // match the original.
                    var picture = _slide.Shapes.AddPicture(tempFileName, MsoTriState.msoFalse, MsoTriState.msoTrue, left, top, width, height);
                    picture.Rotation = rotation;
                    picture.AlternativeText = altText;

                    // Restore original z-order
                    while (picture.ZOrderPosition > zOrderPosition)
                        picture.ZOrder(MsoZOrderCmd.msoSendBackward);
                    while (picture.ZOrderPosition < zOrderPosition)
                        picture.ZOrder(MsoZOrderCmd.msoBringForward);

                    // Failing to remove the temp file is ignored so the slide edit still succeeds.
                    try { File.Delete(tempFileName); } catch { }
                }
                else
                    shape.Rotation = rotation;
            }
            catch
            {
                // A failed copy or export leaves the shape as it was, rotation included.
                shape.Rotation = rotation;
                throw;
            }
        }

        /// <summary>
        /// Determines if shape contains text and requires XAML text rendering.
        /// </summary>
        private static bool IsTextContainer(Shape shape)
        {
            if (shape.HasTextFrame == MsoTriState.msoTrue)
                return !string.IsNullOrEmpty(shape.TextFrame.HasText == MsoTriState.msoTrue ? shape.TextFrame.TextRange.Text?.Trim() : "");

            // Placeholders count as text containers even without a text frame.
            if (shape.Type == MsoShapeType.msoPlaceholder)
                return true;

            return false;
        }

        /// <summary>
        /// Checks if shape has gradient fill effect.
        /// </summary>
        private static bool IsFillGradient(Shape shape) =>
            shape != null && shape.Type == MsoShapeType.msoAutoShape && shape.Fill != null && shape.Fill.Type == MsoFillType.msoFillGradient;

        /// <summary>
        /// Determines if gradient primarily uses light colors (average brightness >= threshold).
        /// </summary>
        private static bool IsLightGradient(Shape shape)
        {
            if (IsFillGradient(shape))
            {
                var gradStops = shape.Fill.GradientStops;
                // No stops means no light gradient, and the check avoids dividing by zero.
                if (gradStops.Count == 0)
                    return false;

                double totalBrightness = 0;
                for (int i = 1; i <= gradStops.Count; i++)
                {
                    // Stop colors are OLE BGR values, so FromOle is needed to get correct
                    // channels.
                    var color = ColorTranslator.FromOle(gradStops[i].Color.RGB);
                    // Perceived brightness formula (ITU-R BT.601)
                    double brightness = (0.299 * color.R + 0.587 * color.G + 0.114 * color.B) / 255.0;
                    totalBrightness += brightness;
                }

                double averageBrightness = totalBrightness / gradStops.Count;
                return averageBrightness >= LightGradientBrightnessThreshold;
            }

            return false;
        }
        /// <summary>
        /// Checks if shape is an AutoShape with non-rectangular geometry.
        /// Currently only checking for 'oval' ...
        /// </summary>
        private static bool IsNonRectangularAutoShape(Shape shape)
        {
            if (shape.Type != MsoShapeType.msoAutoShape)
                return false;

            if (shape.AutoShapeType == MsoAutoShapeType.msoShapeOval)
                return true;

            return false;
        }

        /// <summary>
        /// Checks if shape uses picture fill.
        /// </summary>
        private static bool IsPictureFill(Shape shape)
        {
            try
            {
                // Check if fill is picture type
                return shape.Fill != null && shape.Fill.Type == MsoFillType.msoFillPicture;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Combined check for picture with non-rectangular clip path.
        /// (Currently only checking for 'oval')
        /// </summary>
        private static bool IsPictureWithNonRectangularClip(Shape shape)
        {
            if (IsNonRectangularAutoShape(shape) && IsPictureFill(shape))
                return true;

            // Check if shape is picture
            if (shape.Type == MsoShapeType.msoPicture &&
                // Check for non-rectangular clip effect
                shape.AutoShapeType == MsoAutoShapeType.msoShapeOval)
                return true;

            return false;
        }
    }
}
