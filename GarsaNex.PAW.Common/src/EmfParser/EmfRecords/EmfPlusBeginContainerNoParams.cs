/*
 * Handles a container-begin record that carries only a stack index. The constructor reads one
 * Int32 from the record, and WritePDF saves the current graphics state under that index.
 */
using System;
using GarsaNex.PAW.EmfParser.EmfObjects;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    class EmfPlusBeginContainerNoParams : EmRecord
    {
        public EmfPlusBeginContainerNoParams(EMFXmlWriter parent)
            :
            base(parent)
        {
            this["StackIndex"] = this.GetInt32();
        }

        protected override Boolean WritePDF()
        {
            GSObject.SaveState(this.GetInt32Attribute("StackIndex"), null);

            return true;
        }
    }
}
