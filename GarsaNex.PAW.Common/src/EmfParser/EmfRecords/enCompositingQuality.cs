namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    /// <summary>
    /// Specifies the quality as it relates to alpha compositing that might be used when 
    /// rendering lines and curves
    /// </summary>
    internal enum enCompositingQuality
    {
        /// <summary>
        /// 0xFF is outside the 1 to 5 range so that an unset quality can never equal a valid one.
        /// </summary>
        CompositingQualityInvalid        = 0xFF,

        /// <summary>
        /// Valid values start at 1, not 0.
        /// </summary>
        CompositingQualityDefault        = 0x01,

        CompositingQualityHighSpeed      = 0x02,

        CompositingQualityHighQuality    = 0x03,

        CompositingQualityGammaCorrected = 0x04,

        CompositingQualityAssumeLinear   = 0x05
    }
}
