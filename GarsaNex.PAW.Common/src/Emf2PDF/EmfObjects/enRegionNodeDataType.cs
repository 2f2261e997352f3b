/*
 * Region node kinds: combining operators and leaf shapes.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    public enum enRegionNodeDataType
    {
        RegionNodeDataTypeAnd = 0x00000001,
        RegionNodeDataTypeOr = 0x00000002,
        RegionNodeDataTypeXor = 0x00000003,
        RegionNodeDataTypeExclude = 0x00000004,
        RegionNodeDataTypeComplement = 0x00000005,
        /// <summary>
        /// The 0x10000000 bit is set only on the leaf kinds, so testing that bit tells a leaf from
        /// an operator.
        /// </summary>
        RegionNodeDataTypeRect = 0x10000000,
        RegionNodeDataTypePath = 0x10000001,
        RegionNodeDataTypeEmpty = 0x10000002,
        RegionNodeDataTypeInfinite = 0x10000003
    }
}
