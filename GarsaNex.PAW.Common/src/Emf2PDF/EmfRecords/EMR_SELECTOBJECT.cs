/*
 * Selects a stored graphics object by its index. CanOverride lets this record count as replaceable
 * by another select record of the same kind.
 */
using GarsaNex.PAW.Emf2PDF.EmfRecords;
using GarsaNex.PAW.Emf2PDF.EmfObjects;
using System;


namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EMR_SELECTOBJECT : EmRecord
    {
        public EMR_SELECTOBJECT(EMFXmlWriter parent)
            : base(parent)
        {
            this["ihObject"] = GetUINT32();
        }


        protected override bool WritePDF()
        {
            uint Object = GetUINT32Attribute("ihObject");
            GSObject.SelectMetaObject(Object, false);

            return true;
        }

        /// <summary>
        /// The result is true only when both records are select records with the same index.
        /// Because the indices match, both lookups use that index, so the check passes when the
        /// index resolves to an object.
        /// </summary>
        public override bool CanOverride(EmRecord cmd)
        {
            if (cmd.GetType() == this.GetType())
            {
                uint thisObj = this.GetUINT32Attribute("ihObject");
                uint cmdObj = cmd.GetUINT32Attribute("ihObject");
                if (thisObj == cmdObj)
                {
                    // can be override if with the same object index
                    EmBaseObject obj1 = GSObject.GetMetaObject(thisObj, false);
                    EmBaseObject obj2 = GSObject.GetMetaObject(cmdObj, false);
                    if (obj1 != null && obj2 != null && obj1.GetType() == obj2.GetType())
                        return true;
                }
            }
            return false;
        }
    }
}
