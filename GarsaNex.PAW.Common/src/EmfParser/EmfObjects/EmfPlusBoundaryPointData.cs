/*
 * Reads a point count and then that many float points, stored as BoundaryPointData0,
 * BoundaryPointData1 and so on; a count of zero or less reads no points.
 */
using System;

namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    internal class EmfPlusBoundaryPointData : EmBaseObject
    {
        public EmfPlusBoundaryPointData(Base.EMFXmlWriter parent, string name) : base(parent, name)
        {
            Int32 BoundaryPointCount = this.GetInt32();
            this["BoundaryPointCount"] = BoundaryPointCount;
            for (int n = 0; n < BoundaryPointCount; n++)
            {
                this["BoundaryPointData" + n.ToString()] = new EmfPlusPointF(this, "BoundaryPointData" + n.ToString());

            }
        }
    }
}
