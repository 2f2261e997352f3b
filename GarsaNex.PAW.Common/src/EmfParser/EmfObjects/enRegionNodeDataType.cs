/*
 * Region node types: values 1 to 5 are set operations that join two child nodes, and values from
 * 0x10000000 up are leaf shapes.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    /// <summary>
    /// See the EMF+ spec: 2.1.1.26
    /// </summary>
    public enum enRegionNodeDataType
    {
        RegionNodeDataTypeAnd           = 0x00000001,
        RegionNodeDataTypeOr            = 0x00000002,
        RegionNodeDataTypeXor           = 0x00000003,
        RegionNodeDataTypeExclude       = 0x00000004,
        RegionNodeDataTypeComplement    = 0x00000005,

        /// <summary>
        /// Bit 28 (0x10000000) is set on every leaf type and on no operator, so a single AND
        /// separates the two groups.
        /// </summary>
        RegionNodeDataTypeRect          = 0x10000000,
        RegionNodeDataTypePath          = 0x10000001,
        RegionNodeDataTypeEmpty         = 0x10000002,
        RegionNodeDataTypeInfinite      = 0x10000003
    }
}
