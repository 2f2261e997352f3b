/*
 * Reads one node of a region tree. The node has a type and, depending on that type, either two
 * child nodes, a path, or a rectangle. Combining types recurse through
 * EmfPlusRegionNodeChildNodes, which reads a left node and then a right node, so the tree is
 * consumed depth-first from the stream. NodeCount lets the region know how many nodes have been
 * read. CreateRegionNode dispatches each type to the child object that turns it into drawing
 * output.
 */
using System;

namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    class EmfPlusRegionNode : EmBaseObject
    {
        /// <summary>
        /// Counts this node plus all its descendants. Leaves count 1. For example, an Or node whose
        /// left child is a Rect and whose right child is an And of two Rects gives 1 + (1 + (1 + 1
        /// + 1)) = 5.
        /// </summary>
        public UInt32 NodeCount
        {
            get
            {
                enRegionNodeDataType type = (enRegionNodeDataType)GetUINT32Attribute("TypeID");
                
                UInt32 count = 1;

                switch (type)
                {
                    case enRegionNodeDataType.RegionNodeDataTypeAnd:
                    case enRegionNodeDataType.RegionNodeDataTypeComplement:
                    case enRegionNodeDataType.RegionNodeDataTypeExclude:
                    case enRegionNodeDataType.RegionNodeDataTypeOr:
                    case enRegionNodeDataType.RegionNodeDataTypeXor:
                        count += (this["RegionNodeData"] as EmfPlusRegionNodeChildNodes).NodeCount;
                        break;
                    case enRegionNodeDataType.RegionNodeDataTypePath:
                    case enRegionNodeDataType.RegionNodeDataTypeRect:
                    case enRegionNodeDataType.RegionNodeDataTypeEmpty:
                    case enRegionNodeDataType.RegionNodeDataTypeInfinite:
                    default:
                        // Do not increment count.
                        break;
                }

                return count;
            }
        }

        public EmfPlusRegionNode(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
            // The type is read as a signed integer, but later it is read back through TypeID as an
            // unsigned value.
            enRegionNodeDataType type = (enRegionNodeDataType)GetInt32();
            AddEnumAttribute("Type", type);

            switch (type)
            {
                case enRegionNodeDataType.RegionNodeDataTypeAnd:
                case enRegionNodeDataType.RegionNodeDataTypeComplement:
                case enRegionNodeDataType.RegionNodeDataTypeExclude:
                case enRegionNodeDataType.RegionNodeDataTypeOr:
                case enRegionNodeDataType.RegionNodeDataTypeXor:
                    // Constructing the child nodes immediately reads both subtrees from the
                    // stream, left first and then right.
                    this["RegionNodeData"] = new EmfPlusRegionNodeChildNodes(this, "RegionNodeData");
                    break;

                case enRegionNodeDataType.RegionNodeDataTypePath:
                    GetInt32(); // Apparently there are a couple of additional bytes in the file here but they are not recorded in the EMF+ spec.
                    this["RegionNodeData"] = new EmfPlusPath(this, "RegionNodeData");
                    break;

                case enRegionNodeDataType.RegionNodeDataTypeRect:
                    this["RegionNodeData"] = new EmfPlusRectF(this, "RegionNodeData");
                    break;

                // Empty, Infinite and unrecognised types consume no further bytes.
                case enRegionNodeDataType.RegionNodeDataTypeEmpty:
                case enRegionNodeDataType.RegionNodeDataTypeInfinite:
                default:
                    // Do nothing
                    break;
            }
        }

        /// <summary>
        /// Turns this node into drawing output according to its stored type. Combining types are
        /// delegated to the child nodes along with the type. Path and Rect call CreatePath on their
        /// data. Infinite returns false, and every other type returns true.
        /// </summary>
        public bool CreateRegionNode()
        {
            enRegionNodeDataType type = (enRegionNodeDataType)GetUINT32Attribute("TypeID");

            bool bRet = true;

            switch (type)
            {
                case enRegionNodeDataType.RegionNodeDataTypeAnd:
                    (this["RegionNodeData"] as EmfPlusRegionNodeChildNodes).CreateRegion(enRegionNodeDataType.RegionNodeDataTypeAnd);
                    break;
                case enRegionNodeDataType.RegionNodeDataTypeComplement:
                case enRegionNodeDataType.RegionNodeDataTypeExclude:
                case enRegionNodeDataType.RegionNodeDataTypeOr:
                case enRegionNodeDataType.RegionNodeDataTypeXor:
                    (this["RegionNodeData"] as EmfPlusRegionNodeChildNodes).CreateRegion(type);
                    break;
                case enRegionNodeDataType.RegionNodeDataTypePath:
                    (this["RegionNodeData"] as EmfPlusPath).CreatePath();
                    break;
                case enRegionNodeDataType.RegionNodeDataTypeRect:
                    (this["RegionNodeData"] as EmfPlusRectF).CreatePath();
                    break;
                case enRegionNodeDataType.RegionNodeDataTypeInfinite:
                    return false; // We don't want to paint using this node.
                   
                default:
                    // Do nothing
                    break;
            }

            return bRet;
        }
    }
}
