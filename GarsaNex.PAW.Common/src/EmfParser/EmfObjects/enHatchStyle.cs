/*
 * Names the hatch patterns a hatch brush can use, numbered 0 to 52 with no gaps, so a pattern
 * value can be cast straight to a member. The names and their order follow the GDI+ and EMF+ hatch
 * style numbering.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    /// <summary>
    ///  Specifies the different patterns available for HatchBrush.
    /// </summary>
    public enum enHatchStyle
    {
        /// <summary>
        /// Zero is the default of any enHatchStyle field, so an unset style reads as horizontal
        /// lines.
        /// </summary>
        HatchStyleHorizontal = 0,

        HatchStyleVertical = 1,

        HatchStyleForwardDiagonal = 2,

        HatchStyleBackwardDiagonal = 3,

        HatchStyleLargeGrid = 4,

        HatchStyleDiagonalCross = 5,

        /// <summary>
        /// Values 6 to 17 form the percentage series, where a higher value gives a higher
        /// percentage, from 5 up to 90.
        /// </summary>
        HatchStyle05Percent = 6,

        HatchStyle10Percent = 7,

        HatchStyle20Percent = 8,

        HatchStyle25Percent = 9,

        HatchStyle30Percent = 10,

        HatchStyle40Percent = 11,

        HatchStyle50Percent = 12,

        HatchStyle60Percent = 13,

        HatchStyle70Percent = 14,

        HatchStyle75Percent = 15,

        HatchStyle80Percent = 16,

        HatchStyle90Percent = 17,

        HatchStyleLightDownwardDiagonal = 18,

        HatchStyleLightUpwardDiagonal = 19,

        HatchStyleDarkDownwardDiagonal = 20,

        HatchStyleDarkUpwardDiagonal = 21,

        HatchStyleWideDownwardDiagonal = 22,

        HatchStyleWideUpwardDiagonal = 23,

        HatchStyleLightVertical = 24,

        HatchStyleLightHorizontal = 25,

        HatchStyleNarrowVertical = 26,

        HatchStyleNarrowHorizontal = 27,

        HatchStyleDarkVertical = 28,

        HatchStyleDarkHorizontal = 29,

        HatchStyleDashedDownwardDiagonal = 30,

        HatchStyleDashedUpwardDiagonal = 31,

        HatchStyleDashedHorizontal = 32,

        HatchStyleDashedVertical = 33,

        HatchStyleSmallConfetti = 34,

        HatchStyleLargeConfetti = 35,

        HatchStyleZigZag = 36,

        HatchStyleWave = 37,

        HatchStyleDiagonalBrick = 38,

        HatchStyleHorizontalBrick = 39,

        HatchStyleWeave = 40,

        HatchStylePlaid = 41,

        HatchStyleDivot = 42,

        HatchStyleDottedGrid = 43,

        HatchStyleDottedDiamond = 44,

        HatchStyleShingle = 45,

        HatchStyleTrellis = 46,

        HatchStyleSphere = 47,

        HatchStyleSmallGrid = 48,

        HatchStyleSmallCheckerBoard = 49,

        HatchStyleLargeCheckerBoard = 50,

        HatchStyleOutlinedDiamond = 51,

        /// <summary>
        /// 52 is the highest member; a larger raw value still casts to this type but matches no
        /// name, so Enum.IsDefined returns false for it.
        /// </summary>
        HatchStyleSolidDiamond = 52
    }
}
