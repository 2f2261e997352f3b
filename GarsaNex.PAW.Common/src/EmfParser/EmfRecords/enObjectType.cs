namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    /// <summary>
    /// Indicates what type of object is being created or subject to a different 
    /// operation in an EMF+ Record
    /// </summary>
    public enum enObjectType
    {
        /// <summary>
        /// Zero marks an invalid object. A record with type 0 has no object to build.
        /// </summary>
        ObjectTypeInvalid          = 0,
        ObjectTypeBrush            = 1,
        ObjectTypePen              = 2,
        ObjectTypePath             = 3,
        ObjectTypeRegion           = 4,
        ObjectTypeImage            = 5,
        ObjectTypeFont             = 6,
        ObjectTypeStringFormat     = 7,
        ObjectTypeImageAttributes  = 8,
        /// <summary>
        /// Values above 9 match no member.
        /// </summary>
        ObjectTypeCustomLineCap    = 9
    }
}
