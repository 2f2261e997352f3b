/*
 * Background modes 1 and 2; the default value 0 has no name.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    public enum enBackgroundMode
    {
        TRANSPARENT = 1,
        OPAQUE = 2
    }
}
