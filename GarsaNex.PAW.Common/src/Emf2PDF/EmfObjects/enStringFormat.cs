namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    /// <summary>
    /// Specifies formatting information for a string, such as line spacing, alignment, and tab stops is updated. Some features that are beyond the scope of GDI+ are not supported by this enumeration.
    /// </summary>
    public enum enStringFormat : ulong
    {
        /// <summary>
        /// Text is displayed from right to left.
        /// </summary>
        StringFormatDirectionRightToLeft = 0x00000001,
        /// <summary>
        /// If this flag is set, text is vertically aligned. If it is not set, text is horizontally aligned.
        /// </summary>
        StringFormatDirectionVertical = 0x0000002,
        /// <summary>
        /// By default, GDI+ adjusts the reported bounding box so that it includes an extra pixel on each side to account for the pixels that are partially covered, and the rest of the string coordinates are incremented to be inside this extra margin. If StringFormatFlagsNoFitBlackBox is set, then GDI+ restricts the character extents to the black box of the glyphs and does not allow the black box to stick outside the layout rectangle. The extents of the black box are not adjusted to be aligned to the pixel grid, and may start or end at fractional coordinates. This also means that the black box is not updated to reflect a change in the smoothing mode or anti-aliasing mode of the text.
        /// </summary>
        StringFormatNoFitBlackBox = 0x00000004,
        /// <summary>
        /// By default, control characters, such as the left-to-right mark, are not printed. If this attribute is set, control characters that are otherwise not printed are included in the measuring and fitting process and are displayed as small boxes when the text is rendered.
        /// </summary>
        StringFormatDisplayFormatControl = 0x00000020,
        /// <summary>
        /// By default, if a font does not contain a required glyph, an alternate font is substituted. If this attribute is set, alternate fonts are not used; a box is printed instead of the character.
        /// </summary>
        StringFormatNoFontFallback = 0x00000400,
        /// <summary>
        /// By default, white space at the end of each line is not included in the measured string. If this attribute is set, that white space is included when measuring.
        /// </summary>
        StringFormatMeasureTrailingSpaces = 0x00000800,
        /// <summary>
        /// When this bit is set, text does not wrap inside the layout rectangle.
        /// </summary>
        StringFormatNoWrap = 0x00001000,
        /// <summary>
        /// By default, the text wraps when it reaches the end of the layout rectangle. Normally, lines that are too "tall" to fit inside the layout rectangle are not drawn at all. If this attribute is set and the first line fits vertically inside the rectangle, then any subsequent lines that don't fit are truncated. Another way of controlling the number of lines that can be displayed vertically is to set the vertical height of the layout rectangle to the maximum desired number of lines, and then to set LineLimit.
        /// </summary>
        StringFormatLineLimit = 0x00002000,
        /// <summary>
        /// By default, text is clipped at the edges of its layout rectangle. If StringFormatFlagsNoClip is set, text is not clipped. This means that if italic text or vertical swashed characters lap past the edge of the rectangle, those parts of the text are drawn.
        /// </summary>
        StringFormatNoClip = 0x00004000,
        /// <summary>
        /// 0x80000000 is the top bit of a 32-bit value. The ulong backing type keeps it from
        /// turning negative when it is read from an unsigned field.
        /// </summary>
        StringFormatBypassGDI = 0x80000000
    }
}
