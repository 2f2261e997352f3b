/*
 * Parses a stack index from a container record and, when written, saves the graphics state under
 * that index, passing null as the second argument.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
  class EmfPlusBeginContainerNoParams : EmRecord
  {
    public EmfPlusBeginContainerNoParams(GarsaNex.PAW.Emf2PDF.EMFXmlWriter parent)
      : base(parent)
    {
      this["StackIndex"] = this.GetInt32();     
    }

    protected override bool WritePDF()
    {
      this.GSObject.SaveState(this.GetInt32Attribute("StackIndex"), null);
      return true;
    }
  }
}
