/*
 * Reads an EMF+ object record: a continuation bit, an object type and a table index taken from
 * Flags. It then builds the matching object (brush, pen, path, font, image and so on) under
 * "ObjectData". In WritePDF the object is registered in the meta-object table at that index, where
 * later drawing records look it up by ID. If an equal object is already in the table, that
 * existing instance is registered at the new index instead.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;
using System;
using System.Diagnostics.Contracts;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    /// <summary>
    /// Represents the EmfPlusObject.
    /// </summary>
    class EmfPlusObject : EmRecord
    {
        public EmfPlusObject(EMFXmlWriter parent)
            : base(parent)
        {
            // "C" and "ObjectID" are stored as strings; WritePDF reads "ObjectID" back through
            // GetUINT32Attribute.
            this["C"] = EMFXmlWriter.GetBits3(Flags, 15, 1).ToString();
            // The object type is the 7 bits at position 8.
            enObjectType ot = (enObjectType)EMFXmlWriter.GetBits3(Flags, 8, 7);
            this["ObjectID"] = EMFXmlWriter.GetBits3(Flags, 0, 8).ToString();
            this.AddEnumAttribute("ObjectType", ot);
            // Invalid throws; any type value not listed leaves "ObjectData" unset.
            switch (ot)
            {
                case enObjectType.ObjectTypeBrush:
                    this["ObjectData"] = new EmfPlusBrush(this, "ObjectData");
                    break;
                case enObjectType.ObjectTypeCustomLineCap:
                    this["ObjectData"] = new EmfPlusCustomLineCap(this, "ObjectData");
                    break;
                case enObjectType.ObjectTypeFont:
                    this["ObjectData"] = new EmfPlusFont(this, "ObjectData");
                    break;
                case enObjectType.ObjectTypeImage:
                    this["ObjectData"] = new EmfPlusImage(this, "ObjectData");
                    break;
                case enObjectType.ObjectTypeImageAttributes:
                    this["ObjectData"] = new EmfPlusImageAttribute(this, "ObjectData");
                    break;
                case enObjectType.ObjectTypeInvalid:
                    throw new Exception("NOT HANDLED YET.");
                case enObjectType.ObjectTypePath:
                    this["ObjectData"] = new EmfPlusPath(this, "ObjectData");
                    break;
                case enObjectType.ObjectTypePen:
                    this["ObjectData"] = new EmfPlusPen(this, "ObjectData");
                    break;
                case enObjectType.ObjectTypeRegion:
                    this["ObjectData"] = new EmfPlusRegion(this, "ObjectData");
                    break;
                case enObjectType.ObjectTypeStringFormat:
                    this["ObjectData"] = new EmfPlusStringFormat(this, "ObjectData");
                    break;
            }
            
            
        }

        /// <summary>
        /// Specifies whether to write PDF.
        /// </summary>
        /// <returns>True if to make PDF, else false.</returns>
        protected override bool WritePDF()
        {
            EmBaseObject obj = this["ObjectData"] as EmBaseObject;
            uint uIndex = GetUINT32Attribute("ObjectID");

            bool alreadyExist = false;
            // Equality is decided by EmBaseObject.Equals; the scan stops at the first match.
            foreach (EmBaseObject obj1 in GSObject.MetaObjectPlusTable.Values)
            {
                if (obj1 != null)
                {
                    if (obj1.Equals(obj))
                    {
                        // The new index points to the existing instance, so both table indexes
                        // share one object.
                        GSObject.AddMetaObject(uIndex, obj1, true);
                        alreadyExist = true;
                        break;
                    }
                }
            }

            if (!alreadyExist)
            {
                GSObject.AddMetaObject(uIndex, obj, true);
            }

            return true;
        }
    }
}
