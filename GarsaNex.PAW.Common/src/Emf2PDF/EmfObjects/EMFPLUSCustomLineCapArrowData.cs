/*
 * Reads adjustable-arrow cap parameters in a fixed order: width, height, middle inset, fill state,
 * start cap, end cap, join, miter limit, width scale, and two hot-spot points.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    /// <summary>
    /// [MS-EMFPLUS].pdf Page 167
    /// </summary>
    class EmfPlusCustomLineCapArrowData : EmBaseObject, iCustomCap
    {
        public EmfPlusCustomLineCapArrowData(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
            this["Width"] = GetFloat();
            this["Height"] = GetFloat();
            this["MiddleInset"] = GetFloat();
            this["FillState"] = GetInt32();
            // Cap and join values are read as 32-bit integers and stored as enum attributes, so
            // the read order must match the stream exactly.
            AddEnumAttribute("LineStartCap", (enLineCapType)GetInt32());
            AddEnumAttribute("LineEndCap", (enLineCapType)GetInt32());
            AddEnumAttribute("LineJoin", (enLineJoinType)GetInt32());
            this["LineMiterLimit"] = GetFloat();
            this["WidthScale"] = GetFloat();
            this["FillHotSpot"] = new EmfPlusPointF(this, "FillHotSpot");
            this["LineHotSpot"] = new EmfPlusPointF(this, "LineHotSpot");
        }

        public void DrawCap(enCapPosition position, EmfPlusPath path)
        {
        }
    }
}
