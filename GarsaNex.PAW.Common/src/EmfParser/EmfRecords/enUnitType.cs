/*
 * Units of measure numbered 0 to 6; UnitTypeWorld is the zero default.
 */
namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    public enum enUnitType
    {
        UnitTypeWorld     = 0,
        UnitTypeDisplay   = 1,
        UnitTypePixel     = 2,
        UnitTypePoint     = 3,
        UnitTypeInch      = 4,
        UnitTypeDocument  = 5,
        UnitTypeMillimeter= 6
    }
}
