/*
 * Parses one region node: a type, then data that depends on it. Combining operations get a
 * child-node structure, a rectangle gets a float rectangle, a path gets a path, and empty or
 * infinite nodes have no data. NodeCount counts this node plus the nodes inside a combining node's
 * children, which EmfPlusRegion uses to decide when all nodes are read. CreateRegionNode switches
 * on the stored type to build the node's geometry, recursing through the child structure for
 * combining types.
 */
using System;

namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    class EmfPlusRegionNode : EmBaseObject
    {
        public uint NodeCount
        {
            get
            {
                // For combining types the count is 1 plus the child structure's count. If the
                // children report 2, for example, this returns 3; every other type returns 1.
                enRegionNodeDataType type = (enRegionNodeDataType)(int)GetUINT32Attribute("TypeID");
                uint count = 1;
                switch (type)
                {
                    case enRegionNodeDataType.RegionNodeDataTypeAnd:
                    case enRegionNodeDataType.RegionNodeDataTypeComplement:
                    case enRegionNodeDataType.RegionNodeDataTypeExclude:
                    case enRegionNodeDataType.RegionNodeDataTypeOr:
                    case enRegionNodeDataType.RegionNodeDataTypeXor:
                        count += (this["RegionNodeData"] as EmfPlusRegionNodeChildNodes).NodeCount;
                        break;
                }
                return count;
            }
        }
        public EmfPlusRegionNode(EMFXmlWriter parent, string name) : base(parent, name)
        {
            // A type not listed in the switch reads no further bytes and stores no RegionNodeData.
            enRegionNodeDataType type = (enRegionNodeDataType)GetInt32();
            AddEnumAttribute("Type", type);
            switch (type)
            {
                case enRegionNodeDataType.RegionNodeDataTypeAnd:
                case enRegionNodeDataType.RegionNodeDataTypeComplement:
                case enRegionNodeDataType.RegionNodeDataTypeExclude:
                case enRegionNodeDataType.RegionNodeDataTypeOr:
                case enRegionNodeDataType.RegionNodeDataTypeXor:
                    {
                        this["RegionNodeData"] = new EmfPlusRegionNodeChildNodes(this, "RegionNodeData");
                        break;
                    }
                case enRegionNodeDataType.RegionNodeDataTypeRect:
                    {
                        this["RegionNodeData"] = new EmfPlusRectF(this, "RegionNodeData");
                        break;
                    }
                // Empty and infinite nodes carry no data bytes after the type.
                case enRegionNodeDataType.RegionNodeDataTypeEmpty:
                case enRegionNodeDataType.RegionNodeDataTypeInfinite:
                    {
                        break;
                    }
                case enRegionNodeDataType.RegionNodeDataTypePath:
                    {
                        // The 32-bit value before the path is read only to advance the stream; it
                        // is not stored.
                        GetInt32();
                        this["RegionNodeData"] = new EmfPlusPath(this, "RegionNodeData");
                        break;
                    }
            }
        }

        /// <summary>
        /// Combining types return whatever the child structure returns, an infinite node returns
        /// false, and every other type returns true. An empty node builds nothing.
        /// </summary>
        public bool CreateRegionNode()
        {
            enRegionNodeDataType type = (enRegionNodeDataType)(int)GetUINT32Attribute("TypeID");
            switch (type)
            {
                case enRegionNodeDataType.RegionNodeDataTypeAnd:
                case enRegionNodeDataType.RegionNodeDataTypeComplement:
                case enRegionNodeDataType.RegionNodeDataTypeExclude:
                case enRegionNodeDataType.RegionNodeDataTypeOr:
                case enRegionNodeDataType.RegionNodeDataTypeXor:
                    {
                        // The type is passed on so the child structure knows which combining
                        // operation to apply.
                        return (this["RegionNodeData"] as EmfPlusRegionNodeChildNodes).CreateRegion(type);
                    }
                case enRegionNodeDataType.RegionNodeDataTypePath:
                    {
                        (this["RegionNodeData"] as EmfPlusPath).CreatePath();
                        break;
                    }
                case enRegionNodeDataType.RegionNodeDataTypeRect:
                    {
                        (this["RegionNodeData"] as EmfPlusRectF).CreatePath();
                        break;
                    }
                case enRegionNodeDataType.RegionNodeDataTypeInfinite:
                    {
                        return false;
                    }
            }
            return true;
        }
    }
}
