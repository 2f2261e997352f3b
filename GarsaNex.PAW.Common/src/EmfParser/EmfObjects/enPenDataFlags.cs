/*
 * Pen data flags, one bit per member from 0x1 to 0x1000, marking which optional pen fields are
 * present; combine them with OR and test each one with AND.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    public enum enPenDataFlags : ulong
    {
        /// <summary>
        /// Example: a flags value of 0x0003 means that both Transform and StartCap are set.
        /// </summary>
        PenDataTransform          = 0x00000001,
        PenDataStartCap           = 0x000000002,
        PenDataEndCap             = 0x00000004,
        PenDataJoin               = 0x00000008,
        PenDataMiterLimit         = 0x00000010,
        PenDataLineStyle          = 0x00000020,
        PenDataDashedLineCap      = 0x00000040,
        PenDataDashedLineOffset   = 0x00000080,
        PenDataDashedLine         = 0x00000100,
        PenDataNonCenter          = 0x00000200,
        PenDataCompoundLine       = 0x00000400,
        PenDataCustomStartCap     = 0x00000800,
        PenDataCustomEndCap       = 0x00001000
    }
}
