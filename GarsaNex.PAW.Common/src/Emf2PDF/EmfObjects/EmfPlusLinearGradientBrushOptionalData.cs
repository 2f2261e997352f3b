/*
 * Parses the optional part of a linear gradient brush, choosing which fields to read from the
 * brush data flags that the parent has already stored. Fields are constructed in stream order: the
 * transform matrix comes first when flagged, then the blend pattern.
 */
using iTextSharp.text.pdf;

namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    class EmfPlusLinearGradientBrushOptionalData : EmBaseObject
    {
        public EmfPlusLinearGradientBrushOptionalData(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
            uint brushDataFlags = parent.GetUINT32Attribute("BrushDataFlagsID");

            if (IsContains(brushDataFlags, enBrushDataFlags.BrushDataTransform))
            {
                this["TransformMatrix"] = new EmfPlusTransformMatrix(this, "TransformMatrix");
            }

            bool bPresetColors = IsContains(brushDataFlags, enBrushDataFlags.BrushDataPresetColors);
            bool bBlendFactorsH = IsContains(brushDataFlags, enBrushDataFlags.BrushDataBlendFactorsH);
            bool bBlendFactorsV = IsContains(brushDataFlags, enBrushDataFlags.BrushDataBlendFactorsV);

            // Preset colors alone give one color blend, and one blend-factor flag alone gives one
            // factor blend. Both factor flags without preset colors give two factor blends,
            // horizontal then vertical. Preset colors combined with any factor flag read nothing
            // further.
            if (bPresetColors || bBlendFactorsH || bBlendFactorsV)
            {
                if (bPresetColors && !bBlendFactorsH && !bBlendFactorsV)
                {
                    this["BlendPattern"] = new EmfPlusBlendColors(this, "BlendPattern");
                }
                else if (!bPresetColors && bBlendFactorsH && !bBlendFactorsV) //Blend factors, horizontal
                {
                    this["BlendPattern"] = new EmfPlusBlendFactors(this, "BlendPattern");
                }
                else if (!bPresetColors && !bBlendFactorsH && bBlendFactorsV) //Blend factors, vertical
                {
                    this["BlendPattern"] = new EmfPlusBlendFactors(this, "BlendPattern");
                }
                else if (!bPresetColors && bBlendFactorsH && bBlendFactorsV)
                {
                    this["BlendPattern1"] = new EmfPlusBlendFactors(this, "BlendPattern1"); //Blend Factors Horizontal
                    this["BlendPattern2"] = new EmfPlusBlendFactors(this, "BlendPattern2"); //BlendFactorsV;
                }
            }
        }
    }
}
