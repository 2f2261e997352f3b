/*
 * Reads a compound-line block: a 32-bit count followed by that many floats, stored under
 * CompoundLineData.
 */
using System;

namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    internal class EmfPlusCompoundLineData : EmBaseObject
    {
        public EmfPlusCompoundLineData(Base.EMFXmlWriter parent, string name) : base(parent, name)
        {
            Int32 CompoundLineDataSize = this.GetInt32();
            this["CompoundLineDataSize"] = CompoundLineDataSize;

            this["CompoundLineData"] = this.GetFloatArray(CompoundLineDataSize);
        }
    }
}
