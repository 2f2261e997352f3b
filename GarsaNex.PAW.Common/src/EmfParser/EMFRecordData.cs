using System;
using System.Drawing.Imaging;

namespace GarsaNex.PAW.EmfParser
{
    /// <summary>
    /// Class Name  : EMFRecordData
    /// Class Type  : ADT
    /// Description : This class represents the Header Information -> EMFPACKPAW1.14
    /// </summary>
    public class EMFRecordData
    {
        /// <summary>
        /// Gets or sets the Record Type
        /// </summary>
        public EmfPlusRecordType RecordType;
        /// <summary>
        /// Gets or sets Flags
        /// </summary>
        public int Flags;
        /// <summary>
        /// Gets or sets the datasize
        /// </summary>
        public int DataSize;
        /// <summary>
        /// Gets or sets the dataarray
        /// </summary>
        public Byte[] DataArray;
        /// <summary>
        /// The position information about this record data in the emf stream
        /// </summary>
        public int Position;
    }
}
