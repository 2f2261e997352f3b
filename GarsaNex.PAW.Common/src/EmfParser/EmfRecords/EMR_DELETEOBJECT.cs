/*
 * Reads an object index and at draw time removes that object from GSObject, undoing the
 * registrations made by the create records.
 */
using GarsaNex.PAW.EmfParser.EmfObjects;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
  class EMR_DELETEOBJECT : EmRecord
  {
    public EMR_DELETEOBJECT(EMFXmlWriter parent) : base(parent)
    {
      this["ihObject"] = GetInt32();
    }

    protected override bool WritePDF()
    {
      GSObject.DeleteMetaObject(GetInt32Attribute("ihObject"));
      return true;
    }
  }
}
