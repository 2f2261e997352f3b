/*
 * Trimming modes 0 to 5; None is 0, the enum's default value.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    public enum enStringTrimming
    {
        StringTrimmingNone = 0,
        StringTrimmingCharacter = 1,
        StringTrimmingWord = 2,
        StringTrimmingEllipsisCharacter = 3,
        StringTrimmingEllipsisWord = 4,
        StringTrimmingEllipsisPath = 5
    }
}
