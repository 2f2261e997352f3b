/*
 * Clip precision codes: plain values 0 to 2, plus single bits 16 to 128 that can be combined with
 * OR.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    internal enum enClipPrecision
    {
        CLIP_DEFAULT_PRECIS = 0,
        CLIP_CHARACTER_PRECIS = 1,
        CLIP_STROKE_PRECIS = 2,
        CLIP_LH_ANGLES = 16,
        CLIP_TT_ALWAYS = 32,
        CLIP_DFA_DISABLE = 64,
        CLIP_EMBEDDED = 128
    }
}
