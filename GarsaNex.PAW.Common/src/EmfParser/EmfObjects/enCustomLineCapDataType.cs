/*
 * Custom cap data kinds with implicit values: Default is 0, AdjustableArrow is 1.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    public enum enCustomLineCapDataType
    {
        CustomLineCapDataTypeDefault,
        CustomLineCapDataTypeAdjustableArrow
    }
}
