/*
 * Graphics modes 1 and 2; the default value 0 matches neither.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    internal enum enGraphicsMode
    {
        GM_COMPATIBLE = 1,
        GM_ADVANCED = 2
    }
}
