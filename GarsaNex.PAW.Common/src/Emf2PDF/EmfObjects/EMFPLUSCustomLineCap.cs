/*
 * Reads a custom line cap: a version header, a 32-bit cap data type, and then either default cap
 * data or adjustable-arrow data, depending on that type.
 */
using System;

namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    /// <summary>
    /// [MS-EMFPLUS].pdf Page 166
    /// </summary>
    class EmfPlusCustomLineCap : EmBaseObject
    {
        public EmfPlusCustomLineCap(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
            this["Version"] = new EmfPlusGraphicsVersion(this, "Version");
            enCustomLineCapDataType type = (enCustomLineCapDataType)GetInt32();
            this.AddEnumAttribute("Type", type);
            // Any other type value stores no CustomLineCapData child, so callers that look it up
            // get nothing for that cap.
            switch (type)
            {
                case enCustomLineCapDataType.CustomLineCapDataTypeDefault:
                    this["CustomLineCapData"] = new EmfPlusCustomLineCapData(this, "CustomLineCapData");
                    break;
                case enCustomLineCapDataType.CustomLineCapDataTypeAdjustableArrow:
                    this["CustomLineCapData"] = new EmfPlusCustomLineCapArrowData(this, "CustomLineCapData");
                    break;
            }
        }

    }
}
