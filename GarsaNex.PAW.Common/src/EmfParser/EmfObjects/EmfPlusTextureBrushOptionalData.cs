/*
 * Reads the optional part of a texture brush. A transform is read when the parent's
 * BrushDataTransform bit is set. An image object is read when at least two bytes remain: with
 * DataSize 100, Position 98 reads the image and Position 99 does not.
 */
using System.Windows.Forms;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    class EmfPlusTextureBrushOptionalData : EmBaseObject
    {
        public EmfPlusTextureBrushOptionalData(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
            uint brushdataflags = Parent.GetUINT32Attribute("BrushDataFlagsID");
            
            if (IsContains(brushdataflags, enBrushDataFlags.BrushDataTransform))
            {
                this["TransformMatrix"] = new EmfPlusTransformMatrix(this, "TransformMatrix");
            }

            if (Position < (DataSize - 1))
            {
                this["ImageObject"] = new EmfPlusImage(this, "ImageObject");
            }
        }
    }
}
