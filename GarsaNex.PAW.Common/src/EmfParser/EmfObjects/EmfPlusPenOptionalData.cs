/*
 * Reads the pen's optional fields in the fixed order tested below, each only when its bit is set
 * in the parent's PenDataFlagsID. Reordering the checks would misalign every later field in the
 * stream. Select rereads the same flags and pushes the transform, caps, join, miter limit, line
 * style and dash data into the output. Line styles go to CB, or to OW when CB is OW.DirectContent.
 * The custom cap properties reach two levels into the cap children to return their iCustomCap
 * data, or null when it is absent.
 */
using System.Linq;

namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    class EmfPlusPenOptionalData : EmBaseObject
    {
        public EmfPlusPenOptionalData(EMFXmlWriter parent, string name) : base(parent, name)
        {
            // The parent pen data must already hold PenDataFlagsID; no flag word is read from the
            // stream here.
            uint PenDataFlags = Parent.GetUINT32Attribute("PenDataFlagsID");
            if (IsContains(PenDataFlags, enPenDataFlags.PenDataTransform))
            {
                this["TransformMatrix"] = new EmfPlusTransformMatrix(this, "TransformMatrix");
            }
            if (IsContains(PenDataFlags, enPenDataFlags.PenDataStartCap))
            {
                AddEnumAttribute("StartCap", (enLineCapType)GetInt32());
            }
            if (IsContains(PenDataFlags, enPenDataFlags.PenDataEndCap))
            {
                AddEnumAttribute("EndCap", (enLineCapType)GetInt32());
            }
            if (IsContains(PenDataFlags, enPenDataFlags.PenDataJoin))
            {
                AddEnumAttribute("Join", (enLineJoinType)GetInt32());
            }
            if (IsContains(PenDataFlags, enPenDataFlags.PenDataMiterLimit))
            {
                this["MiterLimit"] = GetFloat();
            }
            if (IsContains(PenDataFlags, enPenDataFlags.PenDataLineStyle))
            {
                AddEnumAttribute("LineStyle", (enLineStyle)GetInt32());
            }
            if (IsContains(PenDataFlags, enPenDataFlags.PenDataDashedLineCap))
            {
                AddEnumAttribute("DashedLineCapType", (enDashedLineCapType)GetInt32());
            }
            if (IsContains(PenDataFlags, enPenDataFlags.PenDataDashedLineOffset))
            {
                this["DashOffset"] = GetFloat();
            }
            if (IsContains(PenDataFlags, enPenDataFlags.PenDataDashedLine))
            {
                this["DashedLineData"] = new EmfPlusDashedLineData(this, "DashedLineData");
            }
            if (IsContains(PenDataFlags, enPenDataFlags.PenDataNonCenter))
            {
                // The alignment is kept as a raw integer and is not used by Select.
                this["PenAlignment"] = GetInt32();
            }
            if (IsContains(PenDataFlags, enPenDataFlags.PenDataCompoundLine))
            {
                this["CompoundLineData"] = new EmfPlusCompoundLineData(this, "CompoundLineData");
            }
            if (IsContains(PenDataFlags, enPenDataFlags.PenDataCustomStartCap))
            {
                this["CustomStartCapData"] = new EmfPlusCustomStartCapData(this, "CustomStartCapData");
            }
            if (IsContains(PenDataFlags, enPenDataFlags.PenDataCustomEndCap))
            {
                this["CustomEndCapData"] = new EmfPlusCustomEndCapData(this, "CustomEndCapData");
            }
        }

        public override void Select()
        {
            // The flags are reread from the parent, so Select only touches children and attributes
            // that the constructor actually created.
            uint PenDataFlags = Parent.GetUINT32Attribute("PenDataFlagsID");
            if (IsContains(PenDataFlags, enPenDataFlags.PenDataTransform))
            {
                (this["TransformMatrix"] as EmfPlusTransformMatrix).Select();
            }
            if (IsContains(PenDataFlags, enPenDataFlags.PenDataStartCap))
            {
                // When both the start-cap and end-cap flags are set, SetLineCap is called twice
                // and the end cap, applied second, is the one left in effect.
                enLineCapType startCap = (enLineCapType)int.Parse(this["StartCapID"].ToString());
                GSObject.SetLineCap(startCap);
            }
            if (IsContains(PenDataFlags, enPenDataFlags.PenDataEndCap))
            {
                enLineCapType endCap = (enLineCapType)GetInt32Attribute("EndCapID");
                GSObject.SetLineCap(endCap);
            }
            if (IsContains(PenDataFlags, enPenDataFlags.PenDataJoin))
            {
                enLineJoinType join = (enLineJoinType)GetInt32Attribute("JoinID");
                GSObject.SetLineJoin(join);
            }
            if (IsContains(PenDataFlags, enPenDataFlags.PenDataMiterLimit))
            {
                float limit = GetFloatAttribute("MiterLimit");
                GSObject.SetMiterLimit(limit);
            }
            if (IsContains(PenDataFlags, enPenDataFlags.PenDataLineStyle))
            {
                enLineStyle style = (enLineStyle)GetInt32Attribute("LineStyleID");
                // The dash output target is CB unless CB is the same object as OW.DirectContent,
                // in which case OW is used. Styles not listed here leave the current dash setting
                // unchanged.
                switch (style)
                {
                    // Passing only 0 to SetLineDash gives no dash lengths, so lines are drawn
                    // solid.
                    case enLineStyle.LineStyleSolid:
                        if(CB != OW.DirectContent)
                        {
                            CB.SetLineDash(0);
                        }
                        else
                        {
                            OW.SetLineDash(0);
                        }
                        break;
                    case enLineStyle.LineStyleDash:
                        //{ 18, 6 }
                        if (CB != OW.DirectContent)
                        {
                            // 18 units on, 6 off, phase 0.
                            CB.SetLineDash(18, 6, 0);
                        }
                        else
                        {
                            OW.SetLineDash(18, 6, 0);
                        }
                        break;
                    case enLineStyle.LineStyleDot:
                        // { 3 }
                        if (CB != OW.DirectContent)
                        {
                            // A single length of 3 with phase 0, used for both the dash and the
                            // gap, matching the {3} pattern above.
                            CB.SetLineDash(3, 0);
                        }
                        else
                        {
                            OW.SetLineDash(3, 0);
                        }
                        break;
                    case enLineStyle.LineStyleDashDot:
                        //{9, 6 }
                        //{ 3, 6 }
                        if (CB != OW.DirectContent)
                        {
                            // Patterns with more than two lengths are written as a literal dash
                            // array with phase 0: 9 on, 6 off, 3 on, 6 off.
                            CB.SetLiteral("[9 6 3 6]0 d\n");
                        }
                        else
                        {
                            OW.SetLiteral("[9 6 3 6]0 d\n");
                        }
                        break;
                    case enLineStyle.LineStyleDashDotDot:
                        //{ 9, 3 }
                        //{ 3, 3 }
                        //{ 3, 3 }
                        if (CB != OW.DirectContent)
                        {
                            // Dash, dot, dot: 9 on, then 3 off, 3 on, 3 off, 3 on, 3 off, with
                            // phase 0.
                            CB.SetLiteral("[9 3 3 3 3 3]0 d\n");
                        }
                        else
                        {
                            OW.SetLiteral("[9 3 3 3 3 3]0 d\n");
                        }
                        break;
                }
            }
            // Custom dash data is applied after the line style, so its pattern replaces any dash
            // set by the style.
            if (IsContains(PenDataFlags, enPenDataFlags.PenDataDashedLine))
            {
                (this["DashedLineData"] as EmfPlusDashedLineData).Select();
            }
        }

        /// <summary>
        /// Returns null when no custom start cap data was read. Otherwise it returns the nested
        /// cap's CustomLineCapData, and because of the `as` cast that is also null if the object is
        /// not an iCustomCap.
        /// </summary>
        public iCustomCap CustomStartCap
        {
            get
            {
                EmfPlusCustomStartCapData data = this["CustomStartCapData"] as EmfPlusCustomStartCapData;
                if (data == (EmfPlusCustomStartCapData)null)
                {
                    return null;
                }
                return (data["CustomStartCap"] as EmfPlusCustomLineCap)["CustomLineCapData"]
    as iCustomCap;
            }
        }

        public iCustomCap CustomEndCap
        {
            get
            {
                EmfPlusCustomEndCapData data = this["CustomEndCapData"] as EmfPlusCustomEndCapData;
                if (data == (EmfPlusCustomEndCapData)null)
                {
                    return null;
                }
                return (data["CustomEndCap"] as EmfPlusCustomLineCap)["CustomLineCapData"]
    as iCustomCap;
            }
        }
    }
}
