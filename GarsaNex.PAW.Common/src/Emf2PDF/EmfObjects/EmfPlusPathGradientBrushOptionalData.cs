/*
 * Parses the optional part of a path gradient brush, using the brush data flags stored on the
 * parent. Fields are read in stream order: transform, then blend pattern, then focus scales.
 */
using iTextSharp.text.pdf;

namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    class EmfPlusPathGradientBrushOptionalData : EmBaseObject
    {
        public EmfPlusPathGradientBrushOptionalData(EMFXmlWriter parent, string name) : base(parent, name)
        {
            uint brushDataFlags = Parent.GetUINT32Attribute("BrushDataFlagsID");

            if (IsContains(brushDataFlags, enBrushDataFlags.BrushDataTransform))
            {
                this["TransformMatrix"] = new EmfPlusTransformMatrix(this, "TransformMatrix");
            }

            bool bPresetColors = IsContains(brushDataFlags, enBrushDataFlags.BrushDataPresetColors);
            bool bBlendFactorsH = IsContains(brushDataFlags, enBrushDataFlags.BrushDataBlendFactorsH);

            // Only one of preset colors or horizontal blend factors is read. When both flags are
            // set, neither blend pattern is parsed, though focus scales still are.
            if (bPresetColors || bBlendFactorsH)
            {
                if (bPresetColors && !bBlendFactorsH)               //BlendPositions and BlendColors
                    this["BlendPattern"] = new EmfPlusBlendColors(this, "BlendPattern");
                else if (!bPresetColors & bBlendFactorsH)           //BlendFactorsH
                    this["BlendPattern"] = new EmfPlusBlendFactors(this, "BlendPattern");
            }
            if (IsContains(brushDataFlags, enBrushDataFlags.BrushDataFocusScales))
            {
                this["FocusScaleData"] = new EmfPlusFocusScaleData(this, "FocusScaleData");
            }
        }
    }
}
