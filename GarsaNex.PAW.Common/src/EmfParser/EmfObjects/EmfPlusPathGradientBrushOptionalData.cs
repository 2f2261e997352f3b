/*
 * Reads the optional fields that follow a path-gradient brush. It picks which fields to parse from
 * the BrushDataFlagsID attribute that the parent object has already stored. Fields are read in
 * stream order: transform matrix, then a blend pattern, then focus scales, so these checks must
 * stay in the same order as the bytes.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    class EmfPlusPathGradientBrushOptionalData : EmBaseObject
    {
        public EmfPlusPathGradientBrushOptionalData(EMFXmlWriter parent, string name) : base(parent, name)
        {
            // The parent must store BrushDataFlagsID before it builds this object, because the
            // flags are read from the parent and not from the stream.
            uint BrushDataFlags = Parent.GetUINT32Attribute("BrushDataFlagsID");
            if (IsContains(BrushDataFlags, enBrushDataFlags.BrushDataTransform))
            {
                this["TransformMatrix"] = new EmfPlusTransformMatrix(this, "TransformMatrix");
            }
            bool bPresetColors = IsContains(BrushDataFlags, enBrushDataFlags.BrushDataPresetColors);
            bool bBlendFactorsH = IsContains(BrushDataFlags, enBrushDataFlags.BrushDataBlendFactorsH);
            if (bPresetColors || bBlendFactorsH)
            {
                // A BlendPattern child is read only when exactly one of the two flags is set,
                // either as preset colors or as blend factors.
                if (bPresetColors && !bBlendFactorsH)
                {
                    this["BlendPattern"] = new EmfPlusBlendColors(this, "BlendPattern");
                }
                else if (!bPresetColors & bBlendFactorsH)
                {
                    this["BlendPattern"] = new EmfPlusBlendFactors(this, "BlendPattern");
                }
            }
            if (IsContains(BrushDataFlags, enBrushDataFlags.BrushDataFocusScales))
            {
                this["FocusScaleData"] = new EmfPlusFocusScaleData(this, "FocusScaleData");
            }
        }
    }
}
