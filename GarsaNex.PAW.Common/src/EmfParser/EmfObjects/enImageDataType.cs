namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    /// <summary>
    /// Defines the type of image data contained in an EmfPlusSerializableObject.
    /// 
    /// See the EMF+ spec: 2.1.1.17
    /// </summary>
    public enum enImageDataType
    {
        /// <summary>
        /// Zero is the fallback for data that is neither a bitmap nor a metafile.
        /// </summary>
        ImageDataTypeUnknown  = 0,
        ImageDataTypeBitmap   = 1,
        ImageDataTypeMetafile = 2
    }
}
