/*
 * Reads a texture brush's flags, wrap mode and optional data, and turns the brush's bitmap into a
 * PDF tiling pattern. The raw flags are stored before the optional data is built, because
 * EmfPlusTextureBrushOptionalData reads them from its parent. Select builds the pattern lazily on
 * first use and caches it in m_brushPattern. If no bitmap is found, the pattern stays null and no
 * fill is set, and the next Select tries again.
 */
using System.Windows.Forms;
using iTextSharp.text;
using iTextSharp.text.pdf;
using GarsaNex.PAW.EmfParser;

namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    class EmfPlusTextureBrushData : EmBaseObject
    {
        /// <summary>
        /// Cached pattern. It stays null until CreatePattern finds a bitmap.
        /// </summary>
        private PdfPatternPainter m_brushPattern = null;

        public EmfPlusTextureBrushData(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
            uint flagsValue = GetUINT32();

            string s = "";
            if (IsContains(flagsValue, enBrushDataFlags.BrushDataBlendFactorsH)) { s += "BrushDataBlendFactorsH "; }
            if (IsContains(flagsValue, enBrushDataFlags.BrushDataBlendFactorsV)) { s += "BrushDataBlendFactorsV "; }
            if (IsContains(flagsValue, enBrushDataFlags.BrushDataDoNotTransform)) { s += "BrushDataDoNotTransform "; }
            if (IsContains(flagsValue, enBrushDataFlags.BrushDataFocusScales)) { s += "BrushDataFocusScales "; }
            if (IsContains(flagsValue, enBrushDataFlags.BrushDataIsGammaCorrected)) { s += "BrushDataIsGammaCorrected "; }
            if (IsContains(flagsValue, enBrushDataFlags.BrushDataPath)) { s += "BrushDataPath "; }
            if (IsContains(flagsValue, enBrushDataFlags.BrushDataPresetColors)) { s += "BrushDataPresetColors "; }
            if (IsContains(flagsValue, enBrushDataFlags.BrushDataTransform)) { s += "BrushDataTransform "; }

            // This must be stored before OptionalData is constructed below, because that
            // constructor reads BrushDataFlagsID through its parent.
            this["BrushDataFlagsID"] = flagsValue;
            this["BrushDataFlags"] = s;
            
            AddEnumAttribute("WrapMode", (enWrapMode)GetInt32());

            this["OptionalData"] = new EmfPlusTextureBrushOptionalData(this, "OptionalData");
        
        }

        public override void Select()
        {
            if (m_brushPattern == null)
            {
                CreatePattern();
            }
            if (m_brushPattern != null)
            {
                GSObject.SetPatternFill(m_brushPattern);
            }
        }

        /// <summary>
        /// Creates a pattern cell the size of the image and places the image across it. When a
        /// transform matrix is present, it also sets the pattern's matrix.
        /// </summary>
        void CreatePattern()
        {
            EmfPlusBitmap imageObject = GetGrandChild("EmfPlusBitmap") as EmfPlusBitmap;
            if (imageObject == null)
            {
                return;
            }

            iTextSharp.text.Image itextImage = Image.GetInstance(imageObject["ImageBytes"] as byte[]);
            itextImage.Interpolation = true;
            m_brushPattern = this.CB.CreatePattern(itextImage.Width, itextImage.Height);           
            itextImage.SetAbsolutePosition(0, 0);
            // The image is placed with the matrix (width, 0, 0, height, 0, 0), which scales it to
            // fill the whole cell from the origin.
            m_brushPattern.AddImage(itextImage, itextImage.Width, 0, 0, itextImage.Height, 0, 0);
                              
            EmfPlusTransformMatrix matrix = GetGrandChild("TransformMatrix") as EmfPlusTransformMatrix;
            if (matrix != null)
            {
                // The matrix is the product of a y-axis flip, the brush's own matrix and the
                // graphics state's DCTM. Element 3 is negated again when it is passed to the
                // pattern.
                Matrix m = new Matrix(1, 0, 0, -1, 0, 0) * matrix.Matrix * GSObject.DCTM;
                m_brushPattern.SetMatrix(m[0], m[1], m[2], -m[3], m[4], m[5]);
            }
        }
    }

}
