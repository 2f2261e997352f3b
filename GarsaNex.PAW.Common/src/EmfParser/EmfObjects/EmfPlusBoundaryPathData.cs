/*
 * Reads a size-prefixed boundary path, then moves the position to just past the declared block
 * whatever the path parser consumed; e.g. start 100 and size 40 end at 144.
 */
using System;

namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    internal class EmfPlusBoundaryPathData : EmBaseObject
    {
        public EmfPlusBoundaryPathData(Base.EMFXmlWriter parent, string name) : base(parent, name)
        {
            Int32 StartOffset = this.Position;
            Int32 BoundaryPathSize = this.GetInt32();
            this["BoundaryPathSize"] = BoundaryPathSize;
            this["BoundaryPathData"] = new EmfPlusPath(this, "BoundaryPathData");

            this.Position = StartOffset + BoundaryPathSize + 4;
        }

    }
}
