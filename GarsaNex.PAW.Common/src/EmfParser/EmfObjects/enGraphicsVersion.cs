/*
 * Graphics version codes 1 and 2; the value 0 has no member.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    public enum enGraphicsVersion
    {
        GraphicsVersion1 = 1,
        GraphicsVersion1_1 = 2
    }
}
