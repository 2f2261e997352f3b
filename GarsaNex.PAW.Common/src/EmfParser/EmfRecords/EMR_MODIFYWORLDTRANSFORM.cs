/*
 * Applies a world-transform change to the shared matrix GSObject.CTM, which later records such as
 * text output fold into their drawing matrix. The constructor reads the six transform values and
 * the mode. WritePDF builds a matrix from those values and combines it with CTM according to the
 * mode.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using GarsaNex.PAW.EmfParser.EmfObjects;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    class EMR_MODIFYWORLDTRANSFORM : EmRecord
    {
        #region Constructors
        public EMR_MODIFYWORLDTRANSFORM(EMFXmlWriter parent)
            : base(parent)
        {
            this["Xform"] = new XForm(this, "Xform");
            this.AddEnumAttribute("ModifyWorldTransformMode", (enModifyWorldTransformMode)this.GetUINT32());
        }
        #endregion
        #region Public Methods
        protected override bool WritePDF()
        {
            enModifyWorldTransformMode mode = (enModifyWorldTransformMode)this.GetUINT32Attribute("ModifyWorldTransformModeID");
            XForm xForm = this["Xform"] as XForm;
            Matrix tMatrix = new Matrix(xForm.GetFloatAttribute("M11"), xForm.GetFloatAttribute("M12"), xForm.GetFloatAttribute("M21"), xForm.GetFloatAttribute("M22"), xForm.GetFloatAttribute("Dx"), xForm.GetFloatAttribute("Dy"));
            switch (mode)
            {
                case enModifyWorldTransformMode.MWT_IDENTITY:
                    PDF.GSObject.CTM = new Matrix(1, 0, 0, 1, 0, 0);
                    break;
                // Left multiply places the new transform before the existing one (tMatrix * CTM),
                // while right multiply places it after (CTM * tMatrix). Identity resets CTM to the
                // unit matrix, dropping all earlier transforms.
                case enModifyWorldTransformMode.MWT_LEFTMULTIPLY:
                    PDF.GSObject.CTM = tMatrix * PDF.GSObject.CTM;
                    break;
                case enModifyWorldTransformMode.MWT_RIGHTMULTIPLY:
                    PDF.GSObject.CTM = PDF.GSObject.CTM * tMatrix;
                    break;
                // MWT_SET replaces CTM through SetCTM using the same six values; any other mode
                // leaves CTM unchanged.
                case enModifyWorldTransformMode.MWT_SET:
                    PDF.GSObject.SetCTM(xForm.GetFloatAttribute("M11"), xForm.GetFloatAttribute("M12"), 
                        xForm.GetFloatAttribute("M21"), xForm.GetFloatAttribute("M22"), 
                        xForm.GetFloatAttribute("Dx"), xForm.GetFloatAttribute("Dy"));
                    break;
                    default:
                    {
                        // Do nothing
                    }
                    break;
            }

            return true;
        }
        #endregion
       
    }

}
