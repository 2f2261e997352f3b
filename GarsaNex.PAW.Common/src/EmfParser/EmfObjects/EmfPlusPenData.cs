/*
 * Parses the pen data block as a 32-bit flag word, the unit, the width, and then optional data
 * whose fields depend on those flags. The flag word is stored as PenDataFlagsID, which
 * EmfPlusPenOptionalData reads from its parent, so it must be assigned before that child is built.
 * Select converts the width into output units and then lets the optional data apply caps, joins,
 * miter limit and dashes. CustomStartCap and CustomEndCap simply forward to the optional data.
 */
using System;
using GarsaNex.PAW.EmfParser.EmfRecords;

namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    class EmfPlusPenData : EmBaseObject
    {
        public EmfPlusPenData(EMFXmlWriter parent, string name) : base(parent, name)
        {

            uint PenDataFlags = GetUINT32();
            // Names are appended in this fixed order, not in bit order, so the text stays the same
            // for the same set of flags.
            string str = "";
            if (IsContains(PenDataFlags, enPenDataFlags.PenDataCompoundLine))
            {
                str += "PenDataCompoundLine ";
            }
            if (IsContains(PenDataFlags, enPenDataFlags.PenDataCustomEndCap))
            {
                str += "PenDataCustomEndCap ";
            }
            if (IsContains(PenDataFlags, enPenDataFlags.PenDataCustomStartCap))
            {
                str += "PenDataCustomStartCap ";
            }
            if (IsContains(PenDataFlags, enPenDataFlags.PenDataDashedLine))
            {
                str += "PenDataDashedLine ";
            }
            if (IsContains(PenDataFlags, enPenDataFlags.PenDataDashedLineCap))
            {
                str += "PenDataDashedLineCap ";
            }
            if (IsContains(PenDataFlags, enPenDataFlags.PenDataDashedLineOffset))
            {
                str += "PenDataDashedLineOffset ";
            }
            if (IsContains(PenDataFlags, enPenDataFlags.PenDataEndCap))
            {
                str += "PenDataEndCap ";
            }
            if (IsContains(PenDataFlags, enPenDataFlags.PenDataJoin))
            {
                str += "PenDataJoin ";
            }
            if (IsContains(PenDataFlags, enPenDataFlags.PenDataLineStyle))
            {
                str += "PenDataLineStyle ";
            }
            if (IsContains(PenDataFlags, enPenDataFlags.PenDataMiterLimit))
            {
                str += "PenDataMiterLimit ";
            }
            if (IsContains(PenDataFlags, enPenDataFlags.PenDataNonCenter))
            {
                str += "PenDataNonCenter ";
            }
            if (IsContains(PenDataFlags, enPenDataFlags.PenDataStartCap))
            {
                str += "PenDataStartCap ";
            }
            if (IsContains(PenDataFlags, enPenDataFlags.PenDataTransform))
            {
                str += "PenDataTransform ";
            }
            // This must come before the OptionalData child is built, because that constructor
            // reads PenDataFlagsID from this object.
            this["PenDataFlagsID"] = PenDataFlags;
            this["PenDataFlags"] = str;
            // Select later reads the unit back as PenUnitID.
            this.AddEnumAttribute("PenUnit", (EmfRecords.enUnitType)GetInt32());
            this["PenWidth"] = GetFloat();
            this["OptionalData"] = new EmfPlusPenOptionalData(this, "OptionalData");
        }

        public override void Select()
        {
            enUnitType PenUnitID = (enUnitType)GetInt32Attribute("PenUnitID");
            float width = GetFloatAttribute("PenWidth");
            // A pixel width is divided by LogicalDpiX, so 96 at 96 dpi gives 1. A world width goes
            // through VTransformX and is made positive, because a transform that flips an axis can
            // give a negative value. Any other unit is used unchanged.
            switch (PenUnitID)
            {
                case enUnitType.UnitTypePixel:
                    width = width / GSObject.LogicalDpiX;
                    break;
                case enUnitType.UnitTypeWorld:
                    width = Math.Abs(GSObject.VTransformX(width));
                    break;
                default:
                    break;
            }
            GSObject.SetLineWidth(width);
            (this["OptionalData"] as EmfPlusPenOptionalData).Select();
        }

        /// <summary>
        /// Both cap properties depend on the OptionalData child, which the constructor always
        /// creates.
        /// </summary>
        public iCustomCap CustomStartCap
        {
            get
            {
                EmfPlusPenOptionalData option = this["OptionalData"] as EmfPlusPenOptionalData;
                return option.CustomStartCap;
            }
        }
        public iCustomCap CustomEndCap
        {
            get
            {
                EmfPlusPenOptionalData option = this["OptionalData"] as EmfPlusPenOptionalData;
                return option.CustomEndCap;
            }
        }
    }
}
