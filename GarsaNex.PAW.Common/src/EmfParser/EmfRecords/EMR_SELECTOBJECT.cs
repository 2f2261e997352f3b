/*
 * Reads an object index and makes that meta object current when writing. It also tells whether an
 * earlier record can be replaced by this one.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;

using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.EmfParser.EmfObjects;


namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    internal class EMR_SELECTOBJECT : EmRecord
    {
        long hObject;

        public EMR_SELECTOBJECT(EMFXmlWriter parent)
            : base(parent)
        {

            // The unsigned index widens into a long field and is cast back to uint in WritePDF
            // without change.
            hObject = this.GetUINT32();
            this["ihObject"] = hObject;
        }
        protected override bool WritePDF()
        {
            GSObject.SelectMetaObject((uint)hObject, false);
            return true;
        }

        /// <summary>
        /// True only when cmd is also an EMR_SELECTOBJECT with the same index and both lookups
        /// return non-null objects of the same type; every other case gives false.
        /// </summary>
        public override bool CanOverride(EmRecord cmd)
        {
            if (cmd.GetType() == GetType())
            {
                uint newObjId = GetUINT32Attribute("ihObject");
                uint existingId = cmd.GetUINT32Attribute("ihObject");
                if (newObjId == existingId)
                {
                    GarsaNex.PAW.EmfParser.EmfObjects.EmBaseObject newObj = GSObject.GetMetaObject(newObjId, false);
                    GarsaNex.PAW.EmfParser.EmfObjects.EmBaseObject existingObj = GSObject.GetMetaObject(existingId, false);
                    if (newObj != null && existingObj != null && newObj.GetType() == existingObj.GetType()) return true;
                }
            }
            return false;
        }


    }

}
