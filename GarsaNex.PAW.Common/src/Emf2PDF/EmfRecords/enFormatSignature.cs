/*
 * Format signature codes stored as 32-bit integer values.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    internal enum enFormatSignature
    {
        ENHMETA_SIGNATURE = 0x464D4520, // " EMF"
        EPS_SIGNATURE = 0x46535045 // "EPSF"
    }
}
