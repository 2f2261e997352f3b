namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    internal enum enMetafileVersion
    {
        /// <summary>
        /// This value describes a Windows 3.x format metafile, not an enhanced one.
        /// </summary>
        META_FORMAT_WINDOWS  = 0x00000300,  // Microsoft Windows 3.x and compatible formats
        META_FORMAT_ENHANCED = 0x00010000   // Windows 95 and NT enhanced metafile   
    }
}
