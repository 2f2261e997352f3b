/*
 * Fills a path object from the meta-object table. The brush is either an inline ARGB color, which
 * may carry partial opacity, or a brush object from the table. All of WritePDF runs between
 * SaveState(-1) and a RestoreState(-1) in finally, so the opacity and fill color set here do not
 * carry over to later records, including on the early return.
 */
using iTextSharp.text.pdf;
using GarsaNex.PAW.Emf2PDF.EmfObjects;
using System;
using System.Linq;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EmfPlusFillPath : EmRecord
    {
        public EmfPlusFillPath(EMFXmlWriter parent)
            : base(parent)
        {
            bool Format15bit = EMFXmlWriter.GetBits3(Flags, 15, 1) == 1;
            this["S"] = Format15bit;

            this["ObjectId"] = EMFXmlWriter.GetBits3(Flags, 0, 8);

            if (Format15bit)
            {
                this["BrushId"] = new EmfPlusARGB(this, "BrushId");
            }
            else
            {
                // The ID is read with GetInt32 but read back in WritePDF through
                // GetUINT32Attribute.
                this["BrushId"] = GetInt32();
            }
        }

        protected override bool WritePDF()
        {
            try
            { 
                GSObject.SaveState(-1, null);
                EmfPlusPath path = GSObject.GetMetaObject(GetUINT32Attribute("ObjectId"), true) as EmfPlusPath;

                if (GetBoolAttribute("S"))
                {
                    EmfPlusARGB node = this["BrushId"] as EmfPlusARGB;

                    // Alpha 0 means fully transparent, so nothing is drawn; the finally block
                    // still restores the state.
                    if (node.Alpha == 0)                
                        return true;

                    
                    // A partial alpha becomes an ExtGState fill opacity; for example, alpha 128
                    // gives 128/255 ≈ 0.502. Alpha 255 sets no GState.
                    if (node.Alpha != 255)
                    {
                        PdfGState pdfGState = new PdfGState();
                        pdfGState.FillOpacity = (node.Alpha & 0xFF) / 255f;
                        pdfGState.BlendMode = new PdfName("Normal");
                        pdfGState.Put(PdfName.TYPE, PdfName.EXTGSTATE);
                        CB.SetGState(pdfGState);
                    }

                    GSObject.SetRGBColorFill(node.Red, node.Green, node.Blue);
                }
                else
                {
                    uint BrushId = GetUINT32Attribute("BrushId");

                    EmfPlusBrush brush = GSObject.GetMetaObject(BrushId, true) as EmfPlusBrush;

                    // For a texture brush the brush data is selected instead of the brush itself;
                    // every other brush type selects itself.
                    if ((enBrushType)brush["Type"] == enBrushType.BrushTypeTextureFill)
                    {
                        EmfPlusTextureBrushData brushData = brush["BrushData"] as EmfPlusTextureBrushData;
                        brushData.Select();
                    }
                    else
                    {
                        brush.Select();
                    }
                }
                path.CreatePath();
                GSObject.Fill();

                return true;

            }
            finally
            {
                GSObject.RestoreState(-1);
            }
        }
    }
}
