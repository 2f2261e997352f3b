/*
 * Compositing quality codes 1 to 5 plus Invalid at 0xff; 0 has no name, so
 * default(enCompositingQuality) matches no member.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    internal enum enCompositingQuality
    {
        CompositingQualityInvalid = 0xff,
        CompositingQualityDefault = 1,
        CompositingQualityHighSpeed = 2,
        CompositingQualityHighQuality = 3,
        CompositingQualityGammaCorrected = 4,
        CompositingQualityAssumeLinear = 5
    }
}
