/*
 * Names two 32-bit format signatures: the enhanced metafile header and EPS data.
 */
namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    internal enum enFormatSignature
    {
        ENHMETA_SIGNATURE  =  0x464D4520,
        EPS_SIGNATURE      =  0x46535045,
    }
}
