/*
 * Decodes one path point type byte into its flag bits and its point type, recording the flags both
 * as a number and as readable names.
 */
using System;

namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    class EmfPlusPathPointType : EmBaseObject
    {
        public EmfPlusPathPointType(EMFXmlWriter parent, string name) : base(parent, name)
        {
            byte nVal = GetByte();
            uint nPathPointFlagID = (uint)EMFXmlWriter.GetBits3(nVal, 4, 4);
            this["FlagsID"] = nPathPointFlagID;

            // Names are appended with a trailing space, so a point with only close-subpath set
            // gives "PathPointTypeCloseSubpath " and a point with no flags gives an empty string.
            string flags = "";
            if (IsContains(nPathPointFlagID, enPathPointTypeFlags.PathPointTypeDashMode))
                flags += "PathPointTypeDashMode ";
            if (IsContains(nPathPointFlagID, enPathPointTypeFlags.PathPointTypePathMarker))
                flags += "PathPointTypePathMarker ";
            if (IsContains(nPathPointFlagID, enPathPointTypeFlags.PathPointTypeCloseSubpath))
                flags += "PathPointTypeCloseSubpath ";
            this["Flags"] = flags;

            AddEnumAttribute("Type", (enPathPointType)EMFXmlWriter.GetBits3(nVal, 0, 4));
        }
    }
}
