/*
 * GDI graphics modes: compatible (1) or advanced (2) world-transform handling.
 */
namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    internal enum enGraphicsMode
    {
        GM_COMPATIBLE = 0x1,
        GM_ADVANCED   = 0x2,
    }
}
