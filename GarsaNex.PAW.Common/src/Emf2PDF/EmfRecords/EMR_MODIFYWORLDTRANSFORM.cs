/*
 * Reads a six-value transform and a mode, then changes GSObject.CTM to match. The mode chooses
 * whether the CTM is reset, combined with the record's matrix on either side, or replaced.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;
using GarsaNex.PAW.EmfParser;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EMR_MODIFYWORLDTRANSFORM : EmRecord
    {
        public EMR_MODIFYWORLDTRANSFORM(EMFXmlWriter parent)
            : base(parent)
        {
            this["Xform"] = new XForm(this, "Xform");
            // AddEnumAttribute stores the mode so that WritePDF can read it back under the name
            // with the "ID" suffix.
            AddEnumAttribute("ModifyWorldTransformMode", (enModifyWorldTransformMode)GetUINT32());
        }

        protected override bool WritePDF()
        {
            enModifyWorldTransformMode ModifyWorldTransformModeID = (enModifyWorldTransformMode)GetUINT32Attribute("ModifyWorldTransformModeID");
            XForm Xform = this["Xform"] as XForm;

            Matrix newCTM = new Matrix(
                Xform.GetFloatAttribute("M11"),
                Xform.GetFloatAttribute("M12"),
                Xform.GetFloatAttribute("M21"),
                Xform.GetFloatAttribute("M22"),
                Xform.GetFloatAttribute("Dx"),
                Xform.GetFloatAttribute("Dy"));

            // A mode value outside these four cases falls through the switch and leaves the CTM
            // unchanged.
            switch (ModifyWorldTransformModeID)
            {
                case enModifyWorldTransformMode.MWT_IDENTITY:
                    GSObject.CTM = new Matrix(1.0f, 0.0f, 0.0f, 1.0f, 0.0f, 0.0f);
                    break;
                case enModifyWorldTransformMode.MWT_LEFTMULTIPLY:
                    // The two multiply modes differ only in operand order. Here the record's
                    // matrix is the left operand; in the next case it is the right one.
                    GSObject.CTM = newCTM * GSObject.CTM;
                    break;
                case enModifyWorldTransformMode.MWT_RIGHTMULTIPLY:
                    GSObject.CTM = GSObject.CTM * newCTM;
                    break;
                // MWT_SET passes the same six values as newCTM to SetCTM, so the record's
                // transform replaces the current one.
                case enModifyWorldTransformMode.MWT_SET:
                    GSObject.SetCTM(Xform.GetFloatAttribute("M11"),
                       Xform.GetFloatAttribute("M12"),
                       Xform.GetFloatAttribute("M21"),
                       Xform.GetFloatAttribute("M22"),
                       Xform.GetFloatAttribute("Dx"),
                       Xform.GetFloatAttribute("Dy"));
                    break;
            }

            return true;
        }

    }
}
