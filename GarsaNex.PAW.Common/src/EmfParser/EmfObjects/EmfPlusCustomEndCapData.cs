/*
 * Reads a size-prefixed custom end cap, then sets the position to the end of the declared size
 * (counted from after the size field) whatever the cap parser consumed.
 */
using System;

namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    internal class EmfPlusCustomEndCapData : EmBaseObject
    {
        public EmfPlusCustomEndCapData(Base.EMFXmlWriter parent, string name) : base(parent, name)
        {
            Int32 CustomEndCapSize = this.GetInt32();
            this["CustomEndCapSize"] = CustomEndCapSize;
            Int32 Pos = this.Position + CustomEndCapSize;
            this["CustomEndCap"] = new EmfPlusCustomLineCap(this, "CustomEndCap");

            Position = Pos;

        }
    }
}
