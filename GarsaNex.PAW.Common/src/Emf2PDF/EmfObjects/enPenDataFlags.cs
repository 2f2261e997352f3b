/*
 * Pen data flags, each a separate ulong bit, combined with OR and tested with AND.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    public enum enPenDataFlags : ulong
    {
        /// <summary>
        /// Lacking a Flags attribute, ToString on a combination such as Transform plus StartCap
        /// prints 3, not member names.
        /// </summary>
        PenDataTransform = 0x00000001,
        PenDataStartCap = 0x00000002,
        PenDataEndCap = 0x00000004,
        PenDataJoin = 0x00000008,
        PenDataMiterLimit = 0x00000010,
        PenDataLineStyle = 0x00000020,
        PenDataDashedLineCap = 0x00000040,
        PenDataDashedLineOffset = 0x00000080,
        PenDataDashedLine = 0x00000100,
        PenDataNonCenter = 0x00000200,
        PenDataCompoundLine = 0x00000400,
        PenDataCustomStartCap = 0x00000800,
        PenDataCustomEndCap = 0x00001000
    }
}
