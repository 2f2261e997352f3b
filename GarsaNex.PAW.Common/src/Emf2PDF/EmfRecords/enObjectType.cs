/*
 * Object kinds numbered 0 to 9; Invalid is 0, so default(enObjectType) and a zero field both read
 * as Invalid.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    public enum enObjectType
    {
        ObjectTypeInvalid = 0,
        ObjectTypeBrush = 1,
        ObjectTypePen = 2,
        ObjectTypePath = 3,
        ObjectTypeRegion = 4,
        ObjectTypeImage = 5,
        ObjectTypeFont = 6,
        ObjectTypeStringFormat = 7,
        ObjectTypeImageAttributes = 8,
        ObjectTypeCustomLineCap = 9
    }
}
