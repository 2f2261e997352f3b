/*
 * Clip combine modes 0 to 5; Replace is 0, the enum's default value.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    public enum enCombineMode
    {
        CombineModeReplace = 0,
        CombineModeIntersect = 1,
        CombineModeUnion = 2,
        CombineModeXOR = 3,
        CombineModeExclude = 4,
        CombineModeComplement = 5
    }
}
