/*
 * Reads one path point type byte and uses EMFXmlWriter.GetBits3 to split it into a flag field and
 * a type field. The flag field is stored as FlagsID and also as a readable name list in Flags. The
 * type field becomes the Type enum attribute.
 */
using System;

namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    class EmfPlusPathPointType : EmBaseObject
    {
        public EmfPlusPathPointType(EMFXmlWriter parent, string name) : base(parent, name)
        {
            byte PathPointTypes = GetByte();
            uint flags = (uint)EMFXmlWriter.GetBits3(PathPointTypes, 4, 4);
            this["FlagsID"] = flags;
            // Each flag that is set appends its name and a trailing space, so an empty string
            // means none of the three tested flags is present.
            string Flags = "";
            if (IsContains(flags, enPathPointTypeFlags.PathPointTypeDashMode))
            {
                Flags += "PathPointTypeDashMode ";
            }
            if (IsContains(flags, enPathPointTypeFlags.PathPointTypePathMarker))
            {
                Flags += "PathPointTypePathMarker ";
            }
            if (IsContains(flags, enPathPointTypeFlags.PathPointTypeCloseSubpath))
            {
                Flags += "PathPointTypeCloseSubpath ";
            }
            this["Flags"] = Flags;
            AddEnumAttribute("Type", (enPathPointType)EMFXmlWriter.GetBits3(PathPointTypes, 0, 4));
        }
    }
}
