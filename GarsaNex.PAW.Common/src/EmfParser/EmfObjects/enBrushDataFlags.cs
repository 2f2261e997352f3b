/*
 * Brush data flags, each a separate ulong bit, combined with OR.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    public enum enBrushDataFlags : ulong
    {
        BrushDataPath = 0x00000001,
        BrushDataTransform = 0x00000002,
        BrushDataPresetColors = 0x00000004,
        BrushDataBlendFactorsH = 0x00000008,
        BrushDataBlendFactorsV = 0x00000010,
        /// <summary>
        /// No member uses 0x20, which sits between BlendFactorsV and FocusScales.
        /// </summary>
        BrushDataFocusScales = 0x00000040,
        BrushDataIsGammaCorrected = 0x00000080,
        BrushDataDoNotTransform = 0x00000100
    }
}
