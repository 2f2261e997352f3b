/*
 * Font style bits combined with OR; for example, bold plus italic is 3.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    public enum enFontStyleFlags : ulong
    {
        FontStyleBold = 0x00000001,
        FontStyleItalic = 0x00000002,
        FontStyleUnderline = 0x00000004,
        FontStyleStrikeout = 0x00000008
    }
}
