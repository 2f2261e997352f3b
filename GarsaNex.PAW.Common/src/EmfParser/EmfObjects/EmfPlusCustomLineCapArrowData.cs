/*
 * Reads adjustable-arrow cap data as a fixed sequence: width, height and middle-inset floats, a
 * fill-state integer, start-cap, end-cap and join enums, miter-limit and width-scale floats, then
 * the fill and line hot-spot points. Each read consumes the next field, so this order must match
 * the record layout.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    internal partial class EmfPlusCustomLineCapArrowData : EmBaseObject, iCustomCap
    {
        public EmfPlusCustomLineCapArrowData(Base.EMFXmlWriter parent, string name) : base(parent, name)
        {
            this["Width"] = this.GetFloat();
            this["Height"] = this.GetFloat();
            this["MiddleInset"] = this.GetFloat();
            this["FillState"] = this.GetInt32();
            enLineCapType LineStartCap = (enLineCapType)this.GetInt32();
            this.AddEnumAttribute("LineStartCap", LineStartCap);

            enLineCapType LineEndCap = (enLineCapType)this.GetInt32();
            this.AddEnumAttribute("LineEndCap", LineEndCap);

            enLineJoinType LineJoin = (enLineJoinType)this.GetInt32();
            this.AddEnumAttribute("LineJoin", LineJoin);

            this["LineMiterLimit"] = this.GetFloat();

            this["WidthScale"] = this.GetFloat();

            this["FillHotSpot"] = new EmfPlusPointF(this, "FillHotSpot");

            this["LineHotSpot"] = new EmfPlusPointF(this, "LineHotSpot");
        }
    }
}
