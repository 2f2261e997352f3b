/*
 * Reads an EMF+ boundary path as a byte size followed by a path, then moves the stream to just
 * past the declared size.
 */
using iTextSharp.text.pdf;
using System;

namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    internal class EmfPlusBoundaryPathData : EmBaseObject
    {
        public EmfPlusBoundaryPathData(EMFXmlWriter parent, string name) : base(parent, name)
        {
            int FilterPos = this.Position;
            Int32 BoundaryPathSize = GetInt32();
            this["BoundaryPathSize"] = BoundaryPathSize;
            this["BoundaryPathData"] = new EmfPlusPath(this, "BoundaryPathData");
            // Jumping by the declared size, not by what EmfPlusPath read, keeps the next field in
            // place; e.g. start 20 and size 48 give 72, where the 4 covers the size field itself.
            Position = FilterPos + BoundaryPathSize + 4;
        }
    }
}
