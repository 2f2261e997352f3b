/*
 * Reads a 32-bit point count followed by that many EmfPlusPointF children, stored as
 * BoundaryPointData0, BoundaryPointData1 and so on; a count of zero or less reads no points.
 */
using System;

namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    internal class EmfPlusBoundaryPointData : EmBaseObject
    {
        public EmfPlusBoundaryPointData(EMFXmlWriter parent, string name) : base(parent, name)
        {
            Int32 BoundaryPointCount = GetInt32();
            this["BoundaryPointCount"] = BoundaryPointCount;

            for (int i = 0; i < BoundaryPointCount; i++)
            {
                this["BoundaryPointData" + i.ToString()] = new EmfPlusPointF(this, "BoundaryPointData" + i.ToString());
            }
        }
    }
}
