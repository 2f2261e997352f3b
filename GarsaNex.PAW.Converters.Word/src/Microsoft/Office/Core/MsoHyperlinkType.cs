/*
 * Office hyperlink kinds, numbered implicitly: Range is 0, Shape 1, InlineShape 2.
 */
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core;

[TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoHyperlinkType")]
public enum MsoHyperlinkType
{
    msoHyperlinkRange,
    msoHyperlinkShape,
    msoHyperlinkInlineShape
}
