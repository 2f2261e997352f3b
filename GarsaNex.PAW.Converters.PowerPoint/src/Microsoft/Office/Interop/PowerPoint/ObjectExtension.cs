/*
 * Hyperlink metadata lives in custom XML nodes under PPUtility.xPAW, one HyperLink child per key
 * built from the slide shape and, for text links, from the run. GetAttValue and SetAttValue
 * resolve that node and then pass the call to the attribute helpers.
 */
using Microsoft.Office.Core;
using System.Xml;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.Converters.PowerPoint;

namespace Microsoft.Office.Interop.PowerPoint
{
    public static class ObjectExtension
    {
        public static void SetAttValue(this Hyperlink hyperLink, Slide slide, Shape parentShape, TextRange run, enMetaTags tag, string val)
        {
            var xNode = GetXNode(hyperLink, slide, parentShape, run);
            xNode.SetAttribute( tag, val);
        }
        public static string GetAttValue(this Hyperlink hyperLink, Slide slide, Shape parentShape, TextRange run, enMetaTags tag, string def = "")
        {
            var xNode = GetXNode(hyperLink, slide, parentShape, run);
            return xNode.GetAttribute( tag, def);
        }

        public static CustomXMLNode GetXNode(this Hyperlink hyperLink, Slide slide, Shape parentShape, TextRange run)
        {
            // For example, a run in shape key S with text hash 42 at left 10 and top 20 gives the
            // key S4210_20. Without a run the shape key alone is used, so all links of that shape
            // share one node.
            var ID = PPUtility.GetShapeID(slide, parentShape, parentShape) + (run != null ? run.Text.GetHashCode().ToString() + run.BoundLeft.ToString() + "_" + run.BoundTop.ToString() : "");
            return PPUtility.xPAW.GetChild("HyperLink", ID);
        }
        /// <summary>
        /// Returns the shape's rotation, or 0 when it cannot be read.
        /// </summary>
        public static float GetRotation(this Shape s)
        {
            try
            {
                return s.Rotation;
            }
            catch
            {
                return 0;
            }
        }
    }
}
