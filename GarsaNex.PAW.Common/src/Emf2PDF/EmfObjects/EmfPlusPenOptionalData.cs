/*
 * Reads the variable tail of a pen record, where each field is present only when its bit is set in
 * the parent's PenDataFlagsID. It then replays those fields into the PDF graphics state. The
 * constructor checks the bits in the same order as the fields are laid out in the stream, so a
 * field that is present consumes its bytes before the next one is read. Reordering the checks
 * would misalign every later read. Select tests the same flags again and applies the transform,
 * the caps, the join, the miter limit and the dash settings. The custom cap properties dig the cap
 * objects out of the nested entries.
 */
using System.Linq;
using System.Windows.Forms;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Brush = iTextSharp.text.pdf.PdfContentByte;


namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    class EmfPlusPenOptionalData : EmBaseObject
    {
        public EmfPlusPenOptionalData(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
            // The flags come from the parent pen, which must have stored PenDataFlagsID before
            // constructing this object.
            uint penDataFlags = Parent.GetUINT32Attribute("PenDataFlagsID");

            if (IsContains(penDataFlags, enPenDataFlags.PenDataTransform))
            {
                // Nested objects such as this one read their own bytes from the stream at the
                // current position. Each must therefore be built at exactly this point in the
                // sequence.
                this["TransformMatrix"] = new EmfPlusTransformMatrix(this, "TransformMatrix");
            }

            if (IsContains(penDataFlags, enPenDataFlags.PenDataStartCap))
            {
                AddEnumAttribute("StartCap", (enLineCapType)GetInt32());
            }

            if (IsContains(penDataFlags, enPenDataFlags.PenDataEndCap))
            {
                AddEnumAttribute("EndCap", (enLineCapType)GetInt32());
            }

            if (IsContains(penDataFlags, enPenDataFlags.PenDataJoin))
            {
                AddEnumAttribute("Join", (enLineJoinType)GetInt32());
            }

            if (IsContains(penDataFlags, enPenDataFlags.PenDataMiterLimit))
            {
                this["MiterLimit"] = GetFloat();
            }

            if (IsContains(penDataFlags, enPenDataFlags.PenDataLineStyle))
            {
                AddEnumAttribute("LineStyle", (enLineStyle)GetInt32());
            }

            if (IsContains(penDataFlags, enPenDataFlags.PenDataDashedLineCap))
            {
                AddEnumAttribute("DashedLineCapType", (enDashedLineCapType)GetInt32());
            }

            if (IsContains(penDataFlags, enPenDataFlags.PenDataDashedLineOffset))
            {
                this["DashOffset"] = GetFloat();
            }

            if (IsContains(penDataFlags, enPenDataFlags.PenDataDashedLine))
            {
                this["DashedLineData"] = new EmfPlusDashedLineData(this, "DashedLineData");
            }
            
            if (IsContains(penDataFlags, enPenDataFlags.PenDataNonCenter))
            {
                // The alignment is stored as a plain integer. Select does not use it.
                this["PenAlignment"] = GetInt32();
            }

            if (IsContains(penDataFlags, enPenDataFlags.PenDataCompoundLine))
            {
                this["CompoundLineData"] = new EmfPlusCompoundLineData(this, "CompoundLineData");
            }

            if (IsContains(penDataFlags, enPenDataFlags.PenDataCustomStartCap))
            {
                this["CustomStartCapData"] = new EmfPlusCustomStartCapData(this, "CustomStartCapData");
            }

            if (IsContains(penDataFlags, enPenDataFlags.PenDataCustomEndCap))
            {
                this["CustomEndCapData"] = new EmfPlusCustomEndCapData(this, "CustomEndCapData");
            }
        }
        
     
        /// <summary>
        /// Re-reads the parent's flags, so only the settings actually present in the record are
        /// applied, and in a fixed order. The dashed-line-cap step runs after the start-cap and
        /// end-cap steps, so its CB.SetLineCap is the last cap written when several of these flags
        /// are set.
        /// </summary>
        public override void Select()
        {
            uint penDataFlags = Parent.GetUINT32Attribute("PenDataFlagsID");
            
            if (IsContains(penDataFlags, enPenDataFlags.PenDataTransform))
            {
                (this["TransformMatrix"] as EmfPlusTransformMatrix).Select();
            }

            if (IsContains(penDataFlags, enPenDataFlags.PenDataStartCap))
            {
                // The start cap is read by parsing the string form of the StartCapID entry. The
                // end cap below is read with GetInt32Attribute. Both end up as enLineCapType.
                enLineCapType startCap = (enLineCapType)int.Parse(this["StartCapID"].ToString());
                GSObject.SetLineCap(startCap);
            }

            if (IsContains(penDataFlags, enPenDataFlags.PenDataEndCap))
            {
                enLineCapType endCap = (enLineCapType)GetInt32Attribute("EndCapID");
                GSObject.SetLineCap(endCap);
            }

            if (IsContains(penDataFlags, enPenDataFlags.PenDataJoin))
            {
                enLineJoinType join = (enLineJoinType)GetInt32Attribute("JoinID");
                GSObject.SetLineJoin(join);
            }

            if (IsContains(penDataFlags, enPenDataFlags.PenDataMiterLimit))
            {
                float miterLimit = GetFloatAttribute("MiterLimit");
                GSObject.SetMiterLimit(miterLimit);
            }

            // Each line style maps to an iTextSharp dash call. SetLineDash(0) gives a solid line
            // with phase 0. SetLineDash(18, 6, 0) gives 18 units on, 6 units off, phase 0.
            // SetLineDash(3, 0) gives equal 3-unit on and off segments.
            if (IsContains(penDataFlags, enPenDataFlags.PenDataLineStyle))
            {
                enLineStyle style = (enLineStyle)GetInt32Attribute("LineStyleID");

                switch (style)
                {
                    case enLineStyle.LineStyleSolid:
                        CB.SetLineDash(0);
                        break;
                    // Custom styles set nothing here. When PenDataDashedLine is set, the dash
                    // pattern comes from DashedLineData.Select at the end of this method.
                    case enLineStyle.LineStyleCustom:
                        break;
                    case enLineStyle.LineStyleDash:
                        CB.SetLineDash(18, 6, 0);
                        break;
                    case enLineStyle.LineStyleDashDot:
                        // Writes a raw PDF dash operator. The bracketed numbers are alternating on
                        // and off lengths, followed by a phase of 0.
                        CB.SetLiteral("[9 6 3 6]0 d\n");
                        break;
                    case enLineStyle.LineStyleDashDotDot:
                        CB.SetLiteral("[9 3 3 3 3 3]0 d\n");
                        break;
                    case enLineStyle.LineStyleDot:
                        CB.SetLineDash(3, 0);
                        break;
                }

            }

            if (IsContains(penDataFlags, enPenDataFlags.PenDataDashedLineCap))
            {
                enDashedLineCapType dashedLineCapType = 
                    (enDashedLineCapType)GetInt32Attribute("DashedLineCapTypeID");
                switch (dashedLineCapType)
                {
                    case enDashedLineCapType.DashedLineCapTypeFlat:
                        CB.SetLineCap(PdfContentByte.LINE_CAP_BUTT);
                        break;
                    case enDashedLineCapType.DashedLineCapTypeRound:
                        CB.SetLineCap(PdfContentByte.LINE_CAP_ROUND);
                        break;
                    case enDashedLineCapType.DashedLineCapTypeTriangle:
                        CB.SetLineCap(PdfContentByte.LINE_CAP_PROJECTING_SQUARE);
                        break;
                }
            }

            if (IsContains(penDataFlags, enPenDataFlags.PenDataDashedLine))
            {
                (this["DashedLineData"] as EmfPlusDashedLineData).Select();
            }
        }

        /// <summary>
        /// Follows CustomStartCapData, then its CustomStartCap, then CustomLineCapData. The "as"
        /// cast yields null when there is no EmfPlusCustomStartCapData entry, and the getter
        /// returns null in that case.
        /// </summary>
        public iCustomCap CustomStartCap
        {
            get
            {
                EmfPlusCustomStartCapData capData = this["CustomStartCapData"] as EmfPlusCustomStartCapData;
                if (capData == null) return null;

                return ((capData["CustomStartCap"] as EmfPlusCustomLineCap)["CustomLineCapData"] as iCustomCap);
            }
        }

        public iCustomCap CustomEndCap
        {
            get
            {
                EmfPlusCustomEndCapData capData = this["CustomEndCapData"] as EmfPlusCustomEndCapData;
                if (capData == null) return null;

                return ((capData["CustomEndCap"] as EmfPlusCustomLineCap)["CustomLineCapData"] as iCustomCap);
            }
        }
    }
}
