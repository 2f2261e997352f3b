/*
 * Office fill types: Mixed is -2, and the rest count up from Solid = 1, so Picture is 6.
 */
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core;

[TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoFillType")]
public enum MsoFillType
{
    msoFillMixed = -2,
    msoFillSolid = 1,
    msoFillPatterned,
    msoFillGradient,
    msoFillTextured,
    msoFillBackground,
    msoFillPicture
}
