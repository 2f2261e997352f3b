/*
 * Office picture color modes: Mixed is -2, then Automatic 1, Grayscale 2, BlackAndWhite 3,
 * Watermark 4.
 */
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core;

[TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoPictureColorType")]
public enum MsoPictureColorType
{
    msoPictureMixed = -2,
    msoPictureAutomatic = 1,
    msoPictureGrayscale,
    msoPictureBlackAndWhite,
    msoPictureWatermark
}
