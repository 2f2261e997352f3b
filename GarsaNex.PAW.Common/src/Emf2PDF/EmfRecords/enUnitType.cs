/*
 * Measurement units 0 to 6; World is 0, the enum's default value.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    public enum enUnitType
    {
        UnitTypeWorld = 0, 
        UnitTypeDisplay = 1, 
        UnitTypePixel = 2, 
        UnitTypePoint = 3, 
        UnitTypeInch = 4, 
        UnitTypeDocument = 5, 
        UnitTypeMillimeter = 6
    }
}
