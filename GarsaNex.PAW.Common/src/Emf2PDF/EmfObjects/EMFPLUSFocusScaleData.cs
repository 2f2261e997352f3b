/*
 * Reads a focus scale count and an X and Y float. FocusScalePoint builds a new PointF from the
 * stored X and Y on each read.
 */
using System.Drawing;
namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    /// <summary>
    /// [MS-EMFPLUS].pdf Page 188
    /// </summary>
    class EmfPlusFocusScaleData : EmBaseObject
    {

        public PointF FocusScalePoint
        {
            get { return new PointF(GetFloatAttribute("FocusScaleX"), GetFloatAttribute("FocusScaleY")); }
        }

        public EmfPlusFocusScaleData(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
            this["FocusScaleCount"] = GetInt32();
            this["FocusScaleX"] = GetFloat();
            this["FocusScaleY"] = GetFloat();
        }
    }
}
