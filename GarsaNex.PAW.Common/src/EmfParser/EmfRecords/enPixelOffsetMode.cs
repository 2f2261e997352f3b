using System;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    /// <summary>
    /// Suggests whether pixel offsettiing should be done while rendering a primitive
    /// shape. Pixel offsetting is an operation of moving a pixel center to a half
    /// pixel boundary (such operation is required to obtain a fast and high
    /// quality rendering on GDI)
    /// </summary>
    internal enum enPixelOffsetMode
    {
        /// <summary>
        /// Set to the default pixel offset mode.
        /// </summary>
        PixelOffsetModeDefault      = 0x00,
        /// <summary>
        /// Set for higher speed, lower quality rendering operations.
        /// </summary>
        PixelOffsetModeHighSpeed    = 0x01,
        /// <summary>
        /// Set for higher quality, lower speed rendering operations. 
        /// </summary>
        PixelOffsetModeHighQuality  = 0x02,
        /// <summary>
        /// Set to no pixel offset.
        /// </summary>
        PixelOffsetModeNone         = 0x03,
        /// <summary>
        /// Specifies an offset of Half a Pixel
        /// </summary>
        PixelOffsetModeHalf         = 0x04
    }
}
