/*
 * Reads a dash pattern as a count plus floats. When selected, it scales the pattern by the current
 * line width into a PDF dash array and sets round line caps.
 */
using GarsaNex.PAW.Common;

namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    /// <summary>
    /// [MS-EMFPLUS].pdf Page 182
    /// </summary>
    class EmfPlusDashedLineData : EmBaseObject
    {
        public EmfPlusDashedLineData(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
            int dls = GetInt32();
            this["DashedLineDataSize"] = dls;
            this["DashedLineData"] = GetFloatArray(dls);
        }

        public override void Select()
        {
            float[] src = GetFloatArrayAttribute("DashedLineData");

            float wd = GSObject.currentLineWidth;
            // A non-positive line width is treated as 1 so the pattern does not collapse to zero
            // lengths.
            if (wd <= 0f)
                wd = 1f;
            float[] dest = new float[src.Length];
            for (int i = 0; i < src.Length; i++)
            {                
                // Even entries are dashes scaled by 0.15 × width, and odd entries are gaps scaled
                // by the width; width 2 and pattern [3,1] give [0.9,2].
                if (i % 2 == 0)
                    dest[i] = (float)src[i] * wd * 0.15f;  //Line
                else
                    dest[i] = (float)src[i] * wd * 1f;    //Gap
            }

            // In PDF, line cap style 1 is the round cap.
            CB.SetLineCap(1);
            CB.SetLineDash(dest, 0);
        }
    }
}
