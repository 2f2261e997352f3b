/*
 * Reads a custom line cap: a graphics version, a data-type value, then either default cap data or
 * adjustable-arrow data, as that value selects.
 */
using System;

namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    internal class EmfPlusCustomLineCap : EmBaseObject
    {
        public EmfPlusCustomLineCap(Base.EMFXmlWriter parent, string name) : base(parent, name)
        {
            this["Version"] = new EmfPlusGraphicsVersion(this, "Version");
            enCustomLineCapDataType CustomLineCapDataType = (enCustomLineCapDataType)this.GetInt32();
            this.AddEnumAttribute("Type", CustomLineCapDataType);
            switch (CustomLineCapDataType)
            {
                case enCustomLineCapDataType.CustomLineCapDataTypeDefault:
                    this["CustomLineCapData"] = new EmfPlusCustomLineCapData(this, "CustomLineCapData");
                    break;
                case enCustomLineCapDataType.CustomLineCapDataTypeAdjustableArrow:
                    this["CustomLineCapData"] = new EmfPlusCustomLineCapArrowData(this, "CustomLineCapData");
                    break;
                // Any other type value stores no data and reads nothing more, so the position
                // stays right after the type field.
                default:
                    break;
            }

        }
    }
}
