/*
 * Custom cap data flags: the fill path is bit 1 and the line path is bit 2.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    public enum enCustomLineCapData : ulong
    {
        CustomLineCapDataFillPath = 0x00000001,
        CustomLineCapDataLinePath = 0x00000002
    }
}
