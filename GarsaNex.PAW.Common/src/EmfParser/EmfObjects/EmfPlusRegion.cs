/*
 * Parses a region as a version, a node count, and a sequence of top-level nodes stored as
 * RegionNode1, RegionNode2 and so on. Each node reports how many nodes it contains, counting
 * nested children. CreateRegion walks the numbered nodes in order until a number is missing and
 * asks each one to build itself. IsInfiniteRegion looks only at the first node's type.
 */
using System.Drawing.Drawing2D;

namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    internal class EmfPlusRegion : EmBaseObject
    {
        public bool IsInfiniteRegion
        {
            get
            {
                EmfPlusRegionNode RegionNode1 = this["RegionNode1"] as EmfPlusRegionNode;
                if(RegionNode1 != (EmfPlusRegionNode)null)
                {
                    // True only when the first node carries this type ID; any later nodes are not
                    // checked.
                    if(RegionNode1.GetUINT32Attribute("TypeID") == 0x10000003)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        public EmfPlusRegion(EMFXmlWriter parent, string name) : base(parent, name)
        {
            this["Version"] = new EmfPlusGraphicsVersion(this, "Version");
            uint RegionNodeCount = GetUINT32();
            this["RegionNodeCount"] = RegionNodeCount;
            uint RegionNodeCountCreated = 0;
            int childNodeIndex = 1;
            // Reading continues while the counted nodes are short of RegionNodeCount or unread
            // data remains. For example, with a count of 3 and a first node reporting 3, the loop
            // stops once Position reaches DataSize.
            while (RegionNodeCountCreated < RegionNodeCount || Position < DataSize)
            {
                EmfPlusRegionNode RegionNode = new EmfPlusRegionNode(this, "RegionNode");
                this["RegionNode" + childNodeIndex.ToString()] = RegionNode;
                // NodeCount includes nested children, so one combining node can satisfy several
                // counts at once.
                RegionNodeCountCreated += RegionNode.NodeCount;
                ++childNodeIndex;
            }
        }

        public bool CreateRegion()
        {
            bool bRegionCreated = true;
            int childNodeIndex = 1;
            EmfPlusRegionNode RegionNode = this["RegionNode" + childNodeIndex.ToString()]
as EmfPlusRegionNode;
            // The numbering has no gaps, because the constructor assigns 1, 2, 3 and so on, so the
            // walk stops right after the last node.
            while (RegionNode != (EmfPlusRegionNode)null)
            {
                RegionNode.CreateRegionNode();
                ++childNodeIndex;
                RegionNode = this["RegionNode" + childNodeIndex.ToString()]
    as EmfPlusRegionNode;
            }
            return bRegionCreated;
        }
    }
}
