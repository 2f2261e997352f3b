/*
 * Reads a region: a version, a node count, and then a sequence of top-level nodes stored under the
 * keys RegionNode1, RegionNode2, and so on. CreateRegion later walks those keys in numeric order.
 */
using System;

namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    class EmfPlusRegion : EmBaseObject
    {
        public bool IsInfiniteRegion
        {
            get
            {
                // Only the first top-level node is checked. The region counts as infinite when
                // that node's type is Infinite.
                EmfPlusRegionNode node = (this["RegionNode1"] as EmfPlusRegionNode);

                if (node != null)
                {
                    if (node.GetUINT32Attribute("TypeID") == (uint)enRegionNodeDataType.RegionNodeDataTypeInfinite)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public EmfPlusRegion(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
            this["Version"] = new EmfPlusGraphicsVersion(this, "Version");

            uint nodeCount = GetUINT32();

            this["RegionNodeCount"] = nodeCount;

            uint totalNodeCount = 0;

            int i = 1;
            // Each node's NodeCount includes its descendants, so the sum tracks every node read so
            // far. For example, a count of 3 is met by a single And node whose two children are
            // leaves. The loop also continues while unread bytes remain.
            while ((totalNodeCount < nodeCount) || Position < DataSize)
            {
                EmfPlusRegionNode node = new EmfPlusRegionNode(this, "RegionNode");
                this["RegionNode" + i.ToString()] = node;

                totalNodeCount += node.NodeCount;

                ++i;
            }
        }

        /// <summary>
        /// Walks RegionNode1, RegionNode2 and so on, calling CreateRegionNode on each. It stops at
        /// the first key that yields no region node, and it returns true in every case.
        /// </summary>
        public bool CreateRegion()
        {
            bool bRet = true;

            int i = 1;

            EmfPlusRegionNode node;

            String sKey = "RegionNode" + i.ToString();
            
            node = (this[sKey] as EmfPlusRegionNode);
            while (node != null)
            {
                node.CreateRegionNode();
                ++i;
                sKey = "RegionNode" + i.ToString();
                node = (this["RegionNode" + i.ToString()] as EmfPlusRegionNode);
            }

            // We don't really use this return value...
            return bRet;
        }
    }
}
