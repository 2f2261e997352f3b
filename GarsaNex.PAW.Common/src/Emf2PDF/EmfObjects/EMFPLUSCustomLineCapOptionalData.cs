/*
 * Reads a custom line cap's optional fill path and/or outline path, as selected by the flags
 * stored on the parent.
 */
using GarsaNex.PAW.Emf2PDF.EmfRecords;

namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    /// <summary>
    /// [MS-EMFPLUS].pdf Page 174
    /// </summary>
    class EmfPlusCustomLineCapOptionalData : EmBaseObject
    {
        public EmfPlusCustomLineCapOptionalData(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
            // The parent must already hold CustomLineCapDataFlagsID. Fill data is read before
            // outline data, following stream order, and a flag that is clear stores no child.
            uint dataflags = parent.GetUINT32Attribute("CustomLineCapDataFlagsID");
            if (IsContains(dataflags, enCustomLineCapData.CustomLineCapDataFillPath))
            {
                this["FillData"] = new EmfPlusFillPath(this, "FillData");
            }
            if (IsContains(dataflags, enCustomLineCapData.CustomLineCapDataLinePath))
            {
                this["OutlineData"] = new EmfPlusLinePath(this, "OutlineData");
            }
        }
    }
}
