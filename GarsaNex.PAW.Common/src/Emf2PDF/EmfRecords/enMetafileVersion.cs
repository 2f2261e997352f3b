/*
 * Metafile format version codes given as two explicit integers.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    internal enum enMetafileVersion
    {
        META_FORMAT_WINDOWS = 0x00000300,
        META_FORMAT_ENHANCED = 0x00010000
    }
}
