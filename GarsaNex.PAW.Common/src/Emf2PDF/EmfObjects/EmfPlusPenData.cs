/*
 * Parses a pen object into named attributes, then applies it to the PDF graphics state. The
 * constructor reads the stream in a fixed order: a flags word, the width unit, the width, and then
 * the optional pen data. The raw flags are stored before the optional data is built, because
 * EmfPlusPenOptionalData reads them from its parent to decide which fields follow. Select converts
 * the stored width into the unit the graphics state expects and sets it, then hands the caps,
 * joins and dashes to the optional data.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    class EmfPlusPenData : EmBaseObject
    {      
        public EmfPlusPenData(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
             // The raw flags word is kept under PenDataFlagsID. The space-separated list of set
             // flag names built below is only a readable copy of it.
             uint flagsValue = GetUINT32();

            string s = "";

            if (IsContains(flagsValue, enPenDataFlags.PenDataCompoundLine))
            {
                s += "PenDataCompoundLine ";
            }

            if (IsContains(flagsValue, enPenDataFlags.PenDataCustomEndCap))
            {
                s += "PenDataCustomEndCap ";
            }

            if (IsContains(flagsValue, enPenDataFlags.PenDataCustomStartCap))
            {
                s += "PenDataCustomStartCap ";
            }

            if (IsContains(flagsValue, enPenDataFlags.PenDataDashedLine))
            {
                s += "PenDataDashedLine ";
            }

            if (IsContains(flagsValue, enPenDataFlags.PenDataDashedLineCap))
            {
                s += "PenDataDashedLineCap ";
            }

            if (IsContains(flagsValue, enPenDataFlags.PenDataDashedLineOffset))
            {
                s += "PenDataDashedLineOffset ";
            }

            if (IsContains(flagsValue, enPenDataFlags.PenDataEndCap))
            {
                s += "PenDataEndCap ";
            }

            if (IsContains(flagsValue, enPenDataFlags.PenDataJoin))
            {
                s += "PenDataJoin ";
            }

            if (IsContains(flagsValue, enPenDataFlags.PenDataLineStyle))
            {
                s += "PenDataLineStyle ";
            }

            if (IsContains(flagsValue, enPenDataFlags.PenDataMiterLimit))
            {
                s += "PenDataMiterLimit ";
            }

            if (IsContains(flagsValue, enPenDataFlags.PenDataNonCenter))
            {
                s += "PenDataNonCenter ";
            }

            if (IsContains(flagsValue, enPenDataFlags.PenDataStartCap))
            {
                s += "PenDataStartCap ";
            }

            if (IsContains(flagsValue, enPenDataFlags.PenDataTransform))
            {
                s += "PenDataTransform ";
            }

            // This must be stored before OptionalData is constructed on the last line, because
            // that constructor reads PenDataFlagsID from its parent.
            this["PenDataFlagsID"] = flagsValue;
            this["PenDataFlags"] = s;
            // These reads consume the stream in order (unit, then width), so they must stay ahead
            // of the optional data. Select later reads the unit back through the PenUnitID key.
            AddEnumAttribute("PenUnit", (GarsaNex.PAW.Emf2PDF.EmfRecords.enUnitType)GetInt32());
            this["PenWidth"] = GetFloat();
            this["OptionalData"] = new EmfPlusPenOptionalData(this, "OptionalData");
        }

        /// <summary>
        /// Converts the stored width to the graphics state's units, sets it, and then lets the
        /// optional data apply the rest of the pen. For example, with a width of 2 in pixel units
        /// and a LogicalDpiX of 96, the line width is set to 2 / 96 ≈ 0.0208.
        /// </summary>
        public override void Select()
        {
            GarsaNex.PAW.Emf2PDF.EmfRecords.enUnitType unit = (GarsaNex.PAW.Emf2PDF.EmfRecords.enUnitType)GetInt32Attribute("PenUnitID");

            float width = GetFloatAttribute("PenWidth");

            switch (unit)
            {
                case GarsaNex.PAW.Emf2PDF.EmfRecords.enUnitType.UnitTypePixel:
                    width = width / GSObject.LogicalDpiX;
                    break;
                case GarsaNex.PAW.Emf2PDF.EmfRecords.enUnitType.UnitTypeWorld:
                    // World-unit widths go through the horizontal vector transform. Math.Abs keeps
                    // the width positive when that transform mirrors the x axis.
                    width = Math.Abs(GSObject.VTransformX(width));
                    break;
                case GarsaNex.PAW.Emf2PDF.EmfRecords.enUnitType.UnitTypeDisplay:
                case GarsaNex.PAW.Emf2PDF.EmfRecords.enUnitType.UnitTypePoint:
                case GarsaNex.PAW.Emf2PDF.EmfRecords.enUnitType.UnitTypeInch:
                case GarsaNex.PAW.Emf2PDF.EmfRecords.enUnitType.UnitTypeDocument:
                case GarsaNex.PAW.Emf2PDF.EmfRecords.enUnitType.UnitTypeMillimeter: // should never get any of these here, they are page units
                    break;
            }



            // The width is set before OptionalData.Select, so anything that Select changes is
            // applied on top of this width.
            GSObject.SetLineWidth(width);

            (this["OptionalData"] as EmfPlusPenOptionalData).Select();
            
        }

        /// <summary>
        /// Forwards to the optional data. The result is null when the pen carried no custom start
        /// cap.
        /// </summary>
        public iCustomCap CustomStartCap
        {
            get
            {
                return (this["OptionalData"] as EmfPlusPenOptionalData).CustomStartCap;
            }
        }

        public iCustomCap CustomEndCap
        {
            get
            {
                return (this["OptionalData"] as EmfPlusPenOptionalData).CustomEndCap;
            }
        }
    }

    
}
