namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    /// <summary>
    /// Simple enumerated values that specify how the "modify world transform" 
    /// is to be modified.  The effect of each value is described below.   
    /// </summary>
    public enum enModifyWorldTransformMode
    {
        /// <summary>
        /// The bounding rectangle (dimensions) of the picture to be modified
        /// </summary>
        MWT_IDENTITY = 0x01,

        /// <summary>
        ///  The picture's dimensions are to be left-multiplied by the modify
        /// matrix
        /// </summary>
        MWT_LEFTMULTIPLY = 0x02,

        /// <summary>
        /// The picture's dimension are to be right-multipled by the modify
        /// matrix
        /// </summary>
        MWT_RIGHTMULTIPLY= 0x03,

        /// <summary>
        /// The picture's dimension are to be set equal to the modify matrix
        /// matrix
        /// </summary>
        MWT_SET = 0x04
    }
}
